#region File Description
//-----------------------------------------------------------------------------
// BackgroundScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using DPSF;
using DPSF.ParticleSystems;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using GameStateManagement;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    internal class BackgroundScreen : GameStateManagement.GameScreen
    {
        #region Fields

        ContentManager content;
        Texture2D backgroundTexture;

        Rectangle screen;
        bool fullscreen;
        string bg;
        #endregion

        #region Initialization
        
        /// <summary>
        /// Full-screen variant: the target rectangle is recomputed from the viewport on every draw.
        /// </summary>
        public BackgroundScreen(string nameOfBG)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            fullscreen = true;
            bg = nameOfBG;
        }
        /// <summary>
        /// Fixed variant: the texture is stretched into rect, which is never recomputed.
        /// </summary>
        public BackgroundScreen(Rectangle rect, string nameOfBG)
        {
            screen = rect;
            fullscreen = false;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            bg = nameOfBG;
        }


        /// <summary>
        /// Loads graphics content for this screen. The background texture is quite
        /// big, so we use our own local ContentManager to load it. This allows us
        /// to unload before going from the menus into the game itself, wheras if we
        /// used the shared ContentManager provided by the Game class, the content
        /// would remain loaded forever.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            // A preserved instance keeps its texture. The content manager is created once and
            // reused on later activations.
            if (!instancePreserved)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                backgroundTexture = content.Load<Texture2D>("UI/" + bg);
            }
        }


        public override void Unload()
        {
            // Releases every texture this manager loaded, including ones loaded by changeBG.
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Requires Activate to have run first, since content is created there. For example,
        /// "LevelSelectionBG" loads "UI/LevelSelectionBG". Earlier textures stay loaded until
        /// Unload.
        /// </summary>
        public void changeBG(string nameOfBG)
        {
            bg = nameOfBG;
            backgroundTexture = content.Load<Texture2D>("UI/" + bg);
        }

        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overridden method just
        /// default to always being on.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps this screen from transitioning off when
            // menus cover it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

           
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            if (fullscreen)
            {
                screen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            }
            spriteBatch.Begin();
            // TransitionAlpha tints all three colour channels with alpha left at full, so the
            // background fades to black rather than turning transparent.
            spriteBatch.Draw(backgroundTexture, screen,
                             new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            spriteBatch.End();
        }
        #endregion
    }
}
