/*
 * Image-only menu entry for a pause button: LoadContent supplies the texture, and Draw shows it
 * slightly larger and tinted when selected. It keeps its own position field, which hides
 * MenuEntry.position, so setting the base Position property does not move the image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ZALRATIA
{
    class PauseButton : MenuEntry
    {
        Texture2D button;
        Vector2 position;
        int lvl;

        public PauseButton(Vector2 pos) : base(" ")
        {
            position = pos;
        }
        public void LoadContent( Texture2D tex)
        {
            button = tex;
            imageBased = true;
        }
        
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;

            if (isSelected)
            {
                

                // Selected state draws at 0.85 scale with a translucent tint, against 0.80 and
                // plain white otherwise.
                spriteBatch.Draw(button, position, null, new Color (250,240,240,200), 0, new Vector2(0, 0), 0.85f, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(button, position, null, Color.White, 0, new Vector2(0, 0), 0.80f, SpriteEffects.None, 0.0f);
            }
            base.Draw(screen, isSelected, gameTime);
        }
    }
}
