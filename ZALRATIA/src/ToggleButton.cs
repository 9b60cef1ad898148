/*
 * Image menu entry that draws one of two textures, chosen from the public istoggled flag, which
 * Draw checks again every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ZALRATIA
{
    class ToggleButton : MenuEntry
    {
        Texture2D button;
        Texture2D toggled;
        Texture2D notToggled;
        public Boolean istoggled;

        Vector2 position;
        int lvl;
        public ToggleButton(Vector2 pos)
            : base(" ")
        {
            position = pos;
        }
        public void LoadContent(Texture2D tex,Texture2D toggledTex)
        {
            // The first texture also serves as the untoggled image, so button has a value before
            // the first Draw.
            button = tex;
            notToggled = tex;
            toggled = toggledTex;
            imageBased = true;
        }
        
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;
            if (istoggled)
            {
                button = toggled;
            }
            else
            {
                button = notToggled;
            }
            // Both states draw at 0.8 scale from the top-left corner. When the button is selected
            // its alpha drops to 200, which makes it slightly translucent.
            if (isSelected)
            {
                spriteBatch.Draw(button, position, null, new Color(250, 250, 250, 200), 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(button, position, null, Color.White, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0);
            }
            base.Draw(screen, isSelected, gameTime);
        }
    }
}
