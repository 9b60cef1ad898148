#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        public int selectedEntry;
        string menuTitle;

        private Microsoft.Xna.Framework.Audio.SoundEffect sound;
        private Sprite bg;
        private Microsoft.Xna.Framework.Content.ContentManager content;

        /// <summary>
        /// A batch of the screen's own, for screens that draw apart from the menu.
        /// </summary>
        protected SpriteBatch spriteBatch;

        InputAction menuUp;
        InputAction menuDown;
        InputAction menuSelect;
        InputAction menuCancel;

        InputAction levelsDown;
        InputAction levelsUp;
        InputAction levelsLeft;
        InputAction levelsRight;

        bool levelsMover;
        bool disableBack;

        List<MenuEntry> menuEntries = new List<MenuEntry>();

        /// <summary>
        /// Subclasses add their entries here, and selectedEntry indexes into this list.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;


            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // By default, moving "up" and "down" uses the left and right directions.
            // ChangeToUpDownMenus swaps them for real up and down. The final true means only a new
            // press counts, so holding a direction moves once.
            menuUp = new InputAction(
                new Buttons[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft },
                new Keys[] { Keys.Left },
                true);

            menuDown = new InputAction(
                new Buttons[] { Buttons.DPadRight, Buttons.LeftThumbstickRight },
                new Keys[] { Keys.Right },
                true);

            menuSelect = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.A },
                new Keys[] { Keys.Enter, Keys.Space },
                true);

            menuCancel = new InputAction(
                new Buttons[] { Buttons.Back, Buttons.B, },
                new Keys[] { Keys.Escape },
                true);
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
        }

        public void ChangeToUpDownMenus()
        {
            menuUp = new InputAction(
                new Buttons[] { Buttons.DPadUp, Buttons.LeftThumbstickUp },
                new Keys[] { Keys.Up },
                true);

            menuDown = new InputAction(
                new Buttons[] { Buttons.DPadDown, Buttons.LeftThumbstickDown },
                new Keys[] { Keys.Down },
                true);
        }

        public void EnableLevelsMover()
        {
            // Turns on grid mode, so HandleInput uses the four actions below instead of menuUp and
            // menuDown.
            levelsMover = true;
            levelsUp = new InputAction(
                new Buttons[] { Buttons.DPadUp },
                new Keys[] { Keys.Up },
                true);

            levelsDown = new InputAction(
                new Buttons[] { Buttons.DPadDown },
                new Keys[] { Keys.Down },
                true);
            levelsLeft = new InputAction(
                new Buttons[] { Buttons.DPadLeft },
                new Keys[] { Keys.Left },
                true);

            levelsRight = new InputAction(
                new Buttons[] { Buttons.DPadRight },
                new Keys[] { Keys.Right },
                true);
        }

        public void DisableBack()
        {
            disableBack = true;
        }

        public MenuScreen(string menuTitle, Sprite sprite)
        {
            this.menuTitle = menuTitle;

            bg = sprite;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // This overload pairs pad left and right with the Up and Down keys, unlike the other
            // constructor.
            menuUp = new InputAction(
                new Buttons[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft },
                new Keys[] { Keys.Up },
                true);

            menuDown = new InputAction(
                new Buttons[] { Buttons.DPadRight, Buttons.LeftThumbstickRight },
                new Keys[] { Keys.Down },
                true);

            menuSelect = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.A },
                new Keys[] { Keys.Enter, Keys.Space },
                true);

            menuCancel = new InputAction(
                new Buttons[] { Buttons.Back, Buttons.B, },
                new Keys[] { Keys.Escape },
                true);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // For input tracking
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Selected and
            // Cancelled events, so they can tell which player triggered them.

            if (levelsMover == true)
            {
                // In grid mode, up and down jump by 7, one row of the level grid. Wrapping goes to
                // the last or first entry, not to the same column. With 21 entries, up from 3
                // gives -4, so the selection lands on 20. Down from 16 gives 23, so it lands on 0.
                if (levelsUp.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry -= 7;

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                if (levelsDown.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry += 7;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;

                    // Only down and right moves raise OnMenuOver. Up and left change the selection
                    // without it.
                    OnMenuOver(selectedEntry, playerIndex);
                }
                if (levelsLeft.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry -= 1;

                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }
                if (levelsRight.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry += 1;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;

                    OnMenuOver(selectedEntry, playerIndex);
                }
            }
            else
            {
                // Outside grid mode, menuUp and menuDown step by one. In grid mode these actions
                // are never evaluated, and the grid actions read only the d-pad and arrow keys,
                // not the thumbstick.
                if (menuUp.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry--;

                    // On an empty list this leaves selectedEntry at -1. OnSelectEntry and
                    // OnMenuOver check Count before indexing.
                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }

                if (menuDown.Evaluate(input, ControllingPlayer, out playerIndex))
                {
                    selectedEntry++;

                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;

                    OnMenuOver(selectedEntry, playerIndex);
                }
            }
            // If select and cancel are both pressed in the same frame, select wins.
            if (menuSelect.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (menuCancel.Evaluate(input, ControllingPlayer, out playerIndex))
            {
                // After DisableBack, cancel input is read but ignored.
                if (!disableBack)
                {
                    OnCancel(playerIndex);
                }
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (MenuEntries.Count > 0)
            {
                menuEntries[entryIndex].OnSelectEntry(playerIndex);
            }
        }

        protected virtual void OnMenuOver(int entryIndex, PlayerIndex playerIndex)
        {
            if (MenuEntries.Count > 0)
            {
                menuEntries[entryIndex].OnMenuOver(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows the screen the chance to position the menu entries. By default
        /// all menu entries are lined up in a vertical list, centered on the screen.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // start at y = 175; each X value is generated per entry
            Vector2 position = new Vector2(0f, 175f);

            // update each menu entry's location in turn
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // each entry is to be centered horizontally
                position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;

                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                // Image-based entries keep their own Position and do not push later entries down.
                if (!menuEntry.imageBased)
                {
                    // set the entry's position
                    menuEntry.Position = position;

                    // move down for next entry the size of this entry
                    position.Y += menuEntry.GetHeight(this);

                }
            }
        }


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // No entry is highlighted while the screen is inactive, for example when another
                // screen covers it.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }




        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // make sure our entries are in the right place before we draw them
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Draw the menu title centered on the screen
            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 80);
            // Putting the origin at half the measured size centers the title on its position, so
            // it stays centered when scaled by 1.25.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            // Multiplying by TransitionAlpha fades the title in and out with the screen.
            Color titleColor = new Color(255, 255, 255) * TransitionAlpha;
            float titleScale = 1.25f;

            // The title slides up by at most 100 px, reached at full transition.
            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();

        }

        #endregion
    }
}
