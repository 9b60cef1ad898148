#region File Description
//-----------------------------------------------------------------------------
// ChapterSelection.cs
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using GameStateManagement;
using FarseerPhysics.Dynamics;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// The chapter selection screen lets the player pick which chapter to play.
    /// </summary>
    class ChapterSelection : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Holds the chapter menu, which builds two chapter buttons when activated and loads their
        /// textures, click sound and shared score data through its own content manager. The second
        /// chapter opens only when level 21 has at least one star and the game is not in trial
        /// mode. Choosing a chapter plays the click and pushes that chapter's screen. In trial
        /// mode, releasing X starts the purchase or sign-in flow. Activate and OnCancel each swap
        /// the picture on the first screen the manager returns, which must be a BackgroundScreen,
        /// and switch the music.
        /// </summary>
        ContentManager content;
        Texture2D thaarrival;
        Texture2D funindasun;
        Texture2D back;
        Texture2D buytex;
        Texture2D forward;
        public Song bgSound { get; set; }
        Song levelSelectionSong;
        Song mainmenu;
        ScoreData totalScore;
        SoundEffect swish;
        /// <summary>
        /// Starts locked; Activate clears it only when level 21 has stars, then sets it again in
        /// trial mode.
        /// </summary>
        bool locked = true;
        ChapterButton arrival;
        ChapterButton funinsun;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public ChapterSelection()
            :base("")
        {
            
        }

        public override void Activate(bool instancePreserved)
        {
            // A new manager is made on every activation, and every asset below is loaded through
            // it.
            content = new ContentManager(ScreenManager.Game.Services, "Content");

            thaarrival = content.Load<Texture2D>("UI/thaarrival");
            funindasun = content.Load<Texture2D>("UI/funsunlock");
            Texture2D funinsunLocked = content.Load<Texture2D>("UI/funsunlock_lock");
            back = content.Load<Texture2D>("UI/BackButton");
            buytex = content.Load<Texture2D>("UI/xtopurchase");
            forward = content.Load<Texture2D>("UI/leveltry_next_icon");
            swish = content.Load<SoundEffect>("AudioData/Button_Press");
            totalScore = ScoreManager.Instance().GetData("LevelSaves");
            ScoreManager.Instance().GetData("LevelSaves");
            // The first chapter is built with false for its locked flag, so it can always be
            // chosen.
            arrival = new ChapterButton(thaarrival, funinsunLocked, -1, false, swish, totalScore, 63);

            if (ScoreManager.Instance().GetStars(21) > 0)
            {
                locked = false;
            }

            // This check runs after the star check, so trial mode keeps the second chapter locked
            // even when level 21 has stars.
            if (Guide.IsTrialMode)
            {
                locked = true;
            }

            funinsun = new ChapterButton(funindasun, funinsunLocked, 1, locked, swish, totalScore, 126);


            arrival.Selected += arrival_Selected;
            funinsun.Selected += funinsun_Selected;

            MenuEntries.Add(arrival);
            MenuEntries.Add(funinsun);

            // The in-game song starts now, while the main menu song is only loaded and kept in
            // bgSound for OnCancel.
            levelSelectionSong = content.Load<Song>("AudioData/In-Game");
            MediaPlayer.Play(levelSelectionSong);
            bgSound = content.Load<Song>("AudioData/Main_Menu");
            // The break means only the first screen is changed. If that screen is not a
            // BackgroundScreen, the cast throws.
            foreach(var item in ScreenManager.GetScreens())
            {
                ((BackgroundScreen)item).changeBG("LevelSelectionBG");
                break;
            }

            base.Activate(instancePreserved);
        }

        #endregion


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // All input is ignored while another screen has focus, including the menu navigation
            // in the base class.
            if (IsActive)
            {
                if (Guide.IsTrialMode)
                {
                    // Down in the last frame and up in this one means X was just released, so one
                    // press fires once. ControllingPlayer must be set, or .Value throws.
                    if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.X)
                    && input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.X))
                    {
                        if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
                        {
                            // The else branch below also runs when the guide is already open, not
                            // only when purchasing is disallowed.
                            if (Gamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent && !Guide.IsVisible)
                            {
                                try
                                {
                                    ScoreManager.Instance().collected = false;
                                    Guide.ShowMarketplace(ControllingPlayer.Value);
                                    // Every screen is removed, then the start menu is rebuilt over
                                    // a fresh background, so the player comes back to the start
                                    // screen after the marketplace.
                                    foreach (var item in ScreenManager.GetScreens())
                                    {
                                        ScreenManager.RemoveScreen(item);

                                    }

                                    ScreenManager.AddScreen(new BackgroundScreen("startmenu_background"),ControllingPlayer);
                                    ScreenManager.AddScreen(new StartScreen(), ControllingPlayer);
                                }
                                catch { }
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
                                    // Opens the sign-in guide with one pane, accepting online
                                    // profiles only.
                                    Guide.ShowSignIn(1, true);
                                }
                            }
                            catch { }
                        }
                    }
                }
                // Menu navigation and selection run whether or not the trial branch above was
                // taken.
                base.HandleInput(gameTime, input);
            }
        }

        
        /// <summary>
        /// When the user cancels the menu, return to the start menu background and music.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Undoes Activate: the first screen's picture goes back to the start menu background
            // and the main menu song replaces the in-game one.
            MediaPlayer.Stop();
            foreach (var item in ScreenManager.GetScreens())
            {
                ((BackgroundScreen)item).changeBG("startmenu_background");
                break;
            }
            MediaPlayer.Play(bgSound);
            base.OnCancel(playerIndex);
        }



        void funinsun_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Trial mode is checked again when the chapter is chosen, so choosing a locked or
            // trial chapter does nothing and plays no sound.
            if (!locked && !Guide.IsTrialMode)
            {
                swish.Play();
                ScreenManager.AddScreen(new FunInDaSun(), e.PlayerIndex);
            }
        }
        /// <summary>
        /// The first chapter always opens level selection, because it has no lock check.
        /// </summary>
        void arrival_Selected(object sender, PlayerIndexEventArgs e)
        {
            
  
                swish.Play();
                ScreenManager.AddScreen(new LevelSelection(), e.PlayerIndex);
            
        }       
        public override void Draw(GameTime gameTime)
        {
            if (IsActive)
            {
                ScreenManager.SpriteBatch.Begin();
                // When the first chapter is selected, the arrow points right at x = 50 + 600 + 500
                // = 1150. Otherwise it is mirrored and drawn at x = 50, pointing left.
                if (arrival.selected)
                {
                    ScreenManager.SpriteBatch.Draw(forward, new Vector2(50 + 600 + 500, 315), Color.White * TransitionAlpha);
                }
                else
                {
                    //draw on the left
                    ScreenManager.SpriteBatch.Draw(forward, new Vector2(50, 315), null, Color.White * TransitionAlpha, 0, new Vector2(0, 0), 1, SpriteEffects.FlipHorizontally, 0);
                }
                // The back button uses plain white, so unlike the arrow it does not fade with the
                // transition.
                ScreenManager.SpriteBatch.Draw(back, new Vector2(50, 600), Color.White);
                if (Guide.IsTrialMode)
                {
                    // The purchase hint appears at (395, 620) only in trial mode, matching the X
                    // handling in HandleInput.
                    ScreenManager.SpriteBatch.Draw(buytex, new Vector2(40 + 355, 580 + 40), Color.White);
                }
                ScreenManager.SpriteBatch.End();


                // Menu entries are drawn after the batch above ends, so they appear over the
                // arrows and hints.
                base.Draw(gameTime);
            }
        }
    }
}
