#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;
        Texture2D gradientTex;

        InputAction menuSelect;
        InputAction menuCancel;
        bool showText;

        #endregion

        #region Events


        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// The ch value is ignored. This overload only sets showText, which picks "gradient2" as
        /// the background and turns on drawing of the message text.
        /// </summary>
        public MessageBoxScreen(string message, int ch)
            : this(message, true)
        {
            showText = true;
        }

        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                // The usage lines become part of message, so they are included when the text is
                // measured and centered.
                this.message = message + "\nA button = ok\n" +
                                         "B button = cancel";
            }
            else
            {
                this.message = message;
            }

            // As a popup, it leaves the screens beneath it drawn; Draw darkens them.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            // The true argument means only a new press counts, so holding a button fires once.
            menuSelect = new InputAction(
                new Buttons[] { Buttons.A, Buttons.Start },
                new Keys[] { Keys.Space, Keys.Enter }, true);

            menuCancel = new InputAction(
                new Buttons[] { Buttons.B, Buttons.Back },
                new Keys[] { Keys.Escape, Keys.Back }, true);
        }



        public override void Activate(bool instancePreserved)
        {
            // Textures are loaded only on a fresh activation.
            if (!instancePreserved)
            {
                ContentManager content = ScreenManager.Game.Content;

                // gradientTex is always "UI/areyousure". It only sets the centering, so gradient2
                // is also placed by this texture's size.
                gradientTex = content.Load<Texture2D>("UI/areyousure");
                if (!showText)
                {
                    gradientTexture = content.Load<Texture2D>("UI/areyousure");
                }
                else
                {
                    gradientTexture = content.Load<Texture2D>("gradient2");
                }
            }
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;


            // Accept or cancel the menu?
            if (menuSelect.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                // Handlers run before ExitScreen starts. Having no subscriber is fine. If both
                // inputs arrive in the same frame, accept wins.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (menuCancel.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;


            Vector2 gradientOrigin = new Vector2(
                            (viewportSize.X - gradientTex.Bounds.Width) / 2,
                            (viewportSize.Y - gradientTex.Bounds.Height) / 2);

            // Fade the popup alpha during transitions.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, gradientOrigin, color);
            // Without showText, only the texture is drawn and the message string is not shown.
            if (showText)
            {
                spriteBatch.DrawString(font, message, textPosition, color);
            }

            spriteBatch.End();
        }


        #endregion
    }
}
