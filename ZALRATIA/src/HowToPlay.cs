/*
 * Loads one image by name from the UI content folder and centres it over a darkened copy of the
 * screen below; any of the listed buttons or keys closes it. Both fades take half a second, and
 * TransitionAlpha scales both the darkening and the image's opacity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace ZALRATIA
{
    /// <summary>
    /// A tutorial image shown over the level, which waits while this popup has the focus. Select
    /// or cancel closes it.
    /// </summary>
    class HowToPlay : GameScreen
    {
        string imageName;
        Texture2D image;
        InputAction close;

        public HowToPlay(string name)
        {
            imageName = name;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // true means only a fresh press counts, so a key still held from the previous screen
            // does not close the popup at once.
            close = new InputAction(
                new Buttons[] { Buttons.A, Buttons.Start, Buttons.B, Buttons.Back },
                new Keys[] { Keys.Enter, Keys.Space, Keys.Escape },
                true);
        }

        public override void Activate(bool instancePreserved)
        {
            // The game's shared ContentManager caches the image, so opening the same tutorial
            // again does not reload it.
            image = ScreenManager.Game.Content.Load<Texture2D>("UI/" + imageName);
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex player;
            if (close.Evaluate(input, ControllingPlayer, out player))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // At full transition the screen behind is only half darkened.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 2);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The leftover space is halved: an 800 by 400 image in a 1280 by 720 viewport is drawn
            // at (240, 160).
            Vector2 position = (new Vector2(viewport.Width, viewport.Height) - new Vector2(image.Width, image.Height)) / 2;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(image, position, Color.White * TransitionAlpha);
            ScreenManager.SpriteBatch.End();
        }
    }
}
