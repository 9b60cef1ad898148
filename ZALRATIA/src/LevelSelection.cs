/*
 * Builds the level-select grid: on first activation it loads the screen's textures, font and
 * sounds, makes one LevelButton per level with its lock state and star count from ScoreManager,
 * and adds them as menu entries laid out in rows of seven. In trial mode only seven buttons are
 * built, and buttons 4 to 7 play other level numbers. LevelSelected turns a pressed unlocked
 * button into a level number and hands a GameplayScreen to LoadingScreen. In trial mode,
 * HandleInput sends a released X button to the marketplace or to sign-in. Update closes the screen
 * once trial mode ends.
 */
#region Using Statements
using DPSF;

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

#endregion Using Statements

namespace ZALRATIA
{
    /// <summary>
    /// Level selection menu screen.
    /// </summary>
    class LevelSelection : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Loader owned by this screen and rooted at "Content"; every asset in Activate comes
        /// through it.
        /// </summary>
        ContentManager content;
        Texture2D button;
        Texture2D buttonOver;
        Texture2D back;

        BackgroundScreen bg;

        Song levelSelectionSong, mainmenu;
        /// <summary>
        /// Level number handed to GameplayScreen; LevelSelected sets it before each load.
        /// </summary>
        int currentLevel;

        SoundEffect selectSound;

        /// <summary>
        /// Set when the buttons were built in trial mode, so Update can tell when trial mode has
        /// ended since then.
        /// </summary>
        bool trial;

        /// <summary>
        /// Lock state shared across loop iterations in Activate; in the full game it is never reset
        /// to false once set.
        /// </summary>
        bool locked;

        bool collected;

        /// <summary>
        /// 21 for the full game, lowered to 7 in Activate under trial mode; the level array is
        /// sized before that, so only its first 7 slots are filled and added then.
        /// </summary>
        int totalLevels = 21;
        
        #endregion Fields

        #region Construction

        /// <summary>
        /// A single-space title gives MenuScreen.Draw nothing visible to print.
        /// </summary>
        public LevelSelection()
            : base(" ")
        {
        }

        #endregion Construction

        #region Methods

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            // A preserved instance keeps the entries it already has, so the buttons are built only
            // once per instance.
            if (!instancePreserved)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
                button = content.Load<Texture2D>("UI/button");
                buttonOver = content.Load<Texture2D>("UI/buttonOver");
                Texture2D star = content.Load<Texture2D>("UI/star");
                Texture2D lockTexture = content.Load<Texture2D>("UI/lock");
                LevelButton[] level = new LevelButton[totalLevels];
                back = content.Load<Texture2D>("UI/BackButton");
                mainmenu = content.Load<Song>("AudioData/Main_Menu");
                SpriteFont font = content.Load<SpriteFont>("UI/LvlNumbers");

                ScoreManager sm = ScoreManager.Instance();
                if (Guide.IsTrialMode)
                {
                    totalLevels = 7;
                }

                for (int i = 0; i < totalLevels; ++i)
                {
                    int index = i;
                    // Full game: button i+1 shows the stars of level i+1.
                    int stars = sm.GetStars(1 + index);
                    // In trial mode each button is unlocked by the stars of the level that the
                    // previous trial button plays. It shows the stars of the level it plays
                    // itself. For example, button 4 (i == 3) is unlocked when level 3 has stars,
                    // and it shows level 14's stars, which matches the level 14 that
                    // LevelSelected loads.
                    if (Guide.IsTrialMode)
                    {
                        trial = true;
                        if (i == 3)
                        {
                            index = 13;
                            stars = sm.GetStars(3);
                        }
                        else if (i == 4)
                        {
                            index = 9;
                            stars = sm.GetStars(14);
                        }
                        else if (i == 5)
                        {
                            index = 21;
                            stars = sm.GetStars(10);
                        }
                        else if (i == 6)
                        {
                            index = 57;
                            stars = sm.GetStars(22);
                        }
                        else
                        {
                            stars = sm.GetStars(index);
                        }
                        // The first button is never locked, whatever its stars.
                        if (stars == 0 && i != 0)
                        {
                            locked = true;
                        }
                        else
                        {
                            locked = false;
                        }
                        stars = sm.GetStars(index + 1);
                    }
                    // In the full game locked still holds the previous iteration's value here, so
                    // this button's state depends on the levels before it.
                    level[i] = new LevelButton(!locked, stars);
                    level[i].Selected += new EventHandler<PlayerIndexEventArgs>(LevelSelected);
                    level[i].LoadContent(star, button, buttonOver, lockTexture, 1 + i, font);
                    // Once any level has zero stars, every later button stays locked. Example:
                    // levels 1 and 2 have stars and level 3 has none, so buttons 1 to 3 are
                    // unlocked and 4 onward are locked.
                    if (!Guide.IsTrialMode)
                    {
                        if (stars == 0)
                        {
                            locked = true;
                        }
                    }
                }

                selectSound = content.Load<SoundEffect>("AudioData/Button_Press");

                // Entries are added only after every button has been built, in button order, which
                // the grid moves rely on.
                for (int i = 0; i < totalLevels; ++i)
                {
                    MenuEntries.Add(level[i]);
                }

                string BG;

                if (Guide.IsTrialMode)
                {
                    BG = "LevelSelectionTrialBG";
                }
                else
                {
                    BG = "LevelSelectionBG";
                }
                // foreach casts each screen to BackgroundScreen and break stops after the first,
                // so the bottom screen must be a BackgroundScreen or the cast throws.
                foreach (BackgroundScreen s in ScreenManager.GetScreens())
                {
                    s.changeBG(BG);
                    break;
                }
                // Up/down moves by 7 and left/right by 1, wrapping at the ends; with 21 buttons
                // that gives three rows of seven.
                EnableLevelsMover();
            }
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (IsActive)
            {
                if (Guide.IsTrialMode)
                {
                    // X counts only on release (down last frame, up now), so one press acts once;
                    // ControllingPlayer must not be null here.
                    if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.X))
                    {
                        if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.X))
                        {
                            if (SignedInGamer.SignedInGamers[ControllingPlayer.Value] != null)
                            {
                                if (SignedInGamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent && !Guide.IsVisible)
                                {
                                    try
                                    {
                                        // Cleared before the marketplace opens, so the score
                                        // manager starts over after a purchase.
                                        ScoreManager.Instance().collected = false;
                                        PlayerIndex p = ControllingPlayer.Value;
                                        Guide.ShowMarketplace(p);
                                        OnCancel(ControllingPlayer.Value);
                                        // Every screen is removed and the stack is rebuilt from
                                        // the start menu, so no trial-mode screen survives.
                                        foreach (GameScreen s in ScreenManager.GetScreens())
                                        {
                                            ScreenManager.RemoveScreen(s);
                                        }
                                        ScreenManager.AddScreen(new BackgroundScreen("startmenu_background"), ControllingPlayer);
                                        ScreenManager.AddScreen(new StartScreen(), ControllingPlayer);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    ScreenManager.AddScreen(new MessageBoxScreen("Not allowed to purchase"), ControllingPlayer);
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (!Guide.IsVisible)
                                    {
                                        // Asks for one sign-in pane with online profiles only, and
                                        // only when the Guide is not already open.
                                        Guide.ShowSignIn(1, true);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                // Called after the trial check, so normal grid moves, selection and cancel still
                // work in trial mode.
                base.HandleInput(gameTime, input);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Restores the full-game background before leaving, so a trial background does not
            // stay on the screens below.
            selectSound.Play();

            foreach (BackgroundScreen s in ScreenManager.GetScreens())
            {
                s.changeBG("LevelSelectionBG");
                break;
            }

            base.OnCancel(playerIndex);
        }

        #endregion Methods

        #region Event Handlers

        void LevelSelected(object sender, PlayerIndexEventArgs e)
        {
            // Locked buttons ignore selection: no sound, no load.
            if (((LevelButton)sender).unlocked)
            {
                selectSound.Play();
                if (Guide.IsTrialMode)
                {
                    // lvl is the 1-based button number; these cases match the stars that Activate
                    // shows, e.g. button 4 plays level 14.
                    if (((LevelButton)sender).lvl == 4)
                    {
                        currentLevel = 14;
                    }
                    else if (((LevelButton)sender).lvl == 5)
                    {
                        currentLevel = 10;
                    }
                    else if (((LevelButton)sender).lvl == 6)
                    {
                        currentLevel = 22;
                    }
                    else if (((LevelButton)sender).lvl == 7)
                    {
                        currentLevel = 58;
                    }
                    else if (((LevelButton)sender).lvl < 4)
                    {
                        currentLevel = ((LevelButton)sender).lvl;
                    }
                }
                else
                {
                    currentLevel = ((LevelButton)sender).lvl;
                }
                // Stops the menu music before the level loads.
                MediaPlayer.Stop();
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                                        new GameplayScreen(currentLevel));
            }
        }

        void Level2Selected(object sender, PlayerIndexEventArgs e)
        {
            selectSound.Play();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                                                        new GameplayScreen(2));
        }

        /// <summary>
        /// Draws the back image, then the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (IsActive)
            {
                // The back image gets its own Begin/End because base.Draw calls Begin again, and a
                // SpriteBatch cannot begin twice.
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.Draw(back, new Vector2(50, 600), Color.White);
                ScreenManager.SpriteBatch.End();
                base.Draw(gameTime);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Built in trial mode but no longer in trial (e.g. after a purchase): the screen
            // closes and the full background is set.
            if (trial == true && !Guide.IsTrialMode)
            {
                ExitScreen();
                foreach (BackgroundScreen s in ScreenManager.GetScreens())
                {
                    s.changeBG("LevelSelectionBG");
                    break;
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #endregion
    }
}
