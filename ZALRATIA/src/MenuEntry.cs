/*
 * Base menu item that subclasses override to draw text or button images. Update eases
 * selectionFade toward 1 while selected and toward 0 otherwise, and Draw uses it to pulse the text
 * size, so Update should run each frame before Draw. Selection and hover are reported through the
 * Selected and MenuOver events, raised by the overridable OnSelectEntry and OnMenuOver.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;


namespace ZALRATIA
{
    class MenuEntry
    {
        string text;
        Texture2D ButtonTex;
        Texture2D ButtonOnSelect;
        float selectionFade; //used to fade in or out custom menu entries

        public Vector2 position;
        public Color color;
        public bool imageBased;


        //implemented to make an interface between menu screen and the different buttons
        #region properties
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        #endregion

        //more interfaces
        #region Events
        public event EventHandler<PlayerIndexEventArgs> Selected;
        public event EventHandler<PlayerIndexEventArgs> MenuOver;
        #endregion

        //these make functions from every menu entry that runs in the event of conditions met
        #region Virtual functions

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null) { Selected(this, new PlayerIndexEventArgs(playerIndex)); }
        }
        protected internal virtual void OnMenuOver(PlayerIndex playerIndex)
        {
            if (MenuOver != null) { MenuOver(this, new PlayerIndexEventArgs(playerIndex)); }
        }
        #endregion

        //constructor
        public MenuEntry(string text)
        {
            this.text = text;
        }
        public MenuEntry(string text, Texture2D button, Texture2D buttonOver, Vector2 position)
        {
            this.text = text;
            ButtonTex = button;
            ButtonOnSelect = buttonOver;
            Position = position;

            imageBased = true;
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // The fade moves 4 units per second, so a full fade takes a quarter second, about 15
            // frames at 60 fps.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            color = isSelected? Color.Yellow: Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sine plus one ranges from 0 to 2, so a fully selected entry's scale swings between 1
            // and 1.1 roughly once a second.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Multiplying by the transition alpha fades the entry in step with its screen.
            color *= screen.TransitionAlpha;

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // An origin at half the line height centres the text vertically on position.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, Color.Black, 0, origin, scale, SpriteEffects.None, 0);


                if (ButtonTex != null)
                    spriteBatch.Draw(ButtonTex, position, color);
            
        }

        /// <summary>
        /// This overload draws only the button image in the caller's colour, with no text or pulse.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime, Color color)
        {
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            if (ButtonTex != null)
                spriteBatch.Draw(ButtonTex, position, color);
        }


        public virtual int GetHeight(MenuScreen screen)
        {
            // Entries with a texture report its height; text-only entries report the font's line
            // spacing.
            return ButtonTex != null ? ButtonTex.Height: screen.ScreenManager.Font.LineSpacing;
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            // Width always comes from measuring Text, even for image-based entries.
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }
    }
}
