/*
 * Runs the title menu: image buttons for play, credits and quit over an animated scene of drifting
 * clouds, a monkey picture, fruit and monkey animations and one volcano smoke puff at a time. On a
 * fresh activation it loads every asset into its own ContentManager and starts the menu music.
 * Draw runs only while the screen is active. Play waits for storage before opening chapter
 * selection, credits swaps the background and stacks the credits screen, and cancelling asks for
 * confirmation before exiting. In trial mode, releasing X opens the marketplace or a sign-in
 * prompt.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        BackgroundScreen bg;
        Texture2D monkey,buytex;
        AnimatedSprite monkeyAnim, fruitAnim1, fruitAnim2;
        /// <summary>
        /// These are four smoke animations at different volcano positions; only the one indexed by
        /// currentVolcano plays at a time.
        /// </summary>
        AnimatedSprite[] vsmoke;
        Texture2D[] Clouds;
        #region Initialization
        /// <summary>
        /// The buttons are placed at fixed screen positions in the constructor and get their
        /// textures in Activate.
        /// </summary>
        PauseButton playGameMenuEntry, creditsButton,quit;
        Song bgSound;
        /// <summary>
        /// Each cloud advances only when it is drawn, so cloud motion depends on Draw running.
        /// </summary>
        Cloud cloud1, cloud2, cloud3;
        Random random;
        int lastPlayTime;
        int currentVolcano;
        SoundEffect selectSound;
        ContentManager content;
        /// <summary>
        /// This is the shared score manager, fetched in Activate and ticked on every Update.
        /// </summary>
        ScoreManager sm;
        bool x;
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(" ")
        {
            // Create our menu entries.
            bg = new BackgroundScreen("startmenu_background");
            // Credits and quit share the row y 600 at opposite sides, and play sits above them at
            // (550, 400).
            playGameMenuEntry = new PauseButton(new Vector2(550, 400));
            creditsButton = new PauseButton(new Vector2(1100, 600));
            quit = new PauseButton(new Vector2(100, 600));
            // Hook up menu event handlers.
            playGameMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(PlayGameMenuEntrySelected);
            creditsButton.Selected += new EventHandler<PlayerIndexEventArgs>(CreditsSelected);
            // Quit is bound to an OnCancel overload that takes the sender and
            // PlayerIndexEventArgs, which differs from the PlayerIndex override below.
            quit.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(creditsButton);
            MenuEntries.Add(quit);

        }

        /// <summary>
        /// Switches the background art and stacks the credits screen over this menu. The foreach
        /// casts each screen to BackgroundScreen and breaks after the first, so this works only
        /// while the first screen in the manager is the background; any other type there throws
        /// InvalidCastException.
        /// </summary>
        void CreditsSelected(object sender, PlayerIndexEventArgs e)
        { 
            foreach (BackgroundScreen gs in ScreenManager.GetScreens()) 
            {
                gs.changeBG("LevelSelectionBG");
                break;
            }
            // selectSound is assigned in Activate, so this handler needs the screen to have been
            // activated.
            selectSound.Play();
            ScreenManager.AddScreen(new Credits(), e.PlayerIndex);
        }
        /// <summary>
        /// Everything is loaded only on a fresh activation; when instancePreserved is true, the
        /// fields from the earlier activation are kept as they are.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                // Update calls sm every frame, so it relies on this assignment having run.
                sm = ScoreManager.Instance(ScreenManager, 1);
                // One Random feeds all three clouds and the volcano choice, so each cloud takes
                // different values from a single sequence rather than from separately seeded
                // generators.
                random = new Random();

                // A private ContentManager lets Unload release exactly this screen's assets.
                content = new ContentManager(ScreenManager.Game.Services,
                    "Content");
                playGameMenuEntry.LoadContent(content.Load<Texture2D>("UI/play"));
                creditsButton.LoadContent(content.Load<Texture2D>("UI/credits"));
                quit.LoadContent(content.Load<Texture2D>("UI/exitbutton"));
                // Each Cloud keeps a reference to this array and picks its texture from it.
                Clouds = new Texture2D[3];
                Clouds[0] = content.Load<Texture2D>("UI/clouds_01");
                Clouds[1] = content.Load<Texture2D>("UI/clouds_03");
                Clouds[2] = content.Load<Texture2D>("UI/clouds_04");
                
                cloud1 = new Cloud(Clouds, random);
                cloud2 = new Cloud(Clouds, random);
                cloud3 = new Cloud(Clouds, random);

                fruitAnim1 = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/fruitSet"), 10, new Vector2(400,460)); 
                fruitAnim2 = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/fruitSet2"), 9, new Vector2(830, 460));
                monkeyAnim = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/monkeyAnim"), 1,new Vector2(640, 220));
                vsmoke = new AnimatedSprite[4];
                // All four smoke sprites name the same texture asset, and repeated Load calls for
                // one asset name return the ContentManager's cached instance.
                vsmoke[0] = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/volcanoSmoke"), 7, new Vector2(900, 330),false);
                vsmoke[1] = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/volcanoSmoke"), 7, new Vector2(355, 325),true);
                vsmoke[2] = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/volcanoSmoke"), 7, new Vector2(850, 337),false);
                vsmoke[3] = new AnimatedSprite(ScreenManager.SpriteBatch, content.Load<Texture2D>("UI/volcanoSmoke"), 7, new Vector2(315, 380),true);

                fruitAnim1.LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/fruitSetDic"));
                fruitAnim2.LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/fruitSetDic2"));
                monkeyAnim.LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/monkeyAnimDic"));
                // Each animation gets a dictionary of named source rectangles, and the four smoke
                // sprites receive the same cached dictionary.
                vsmoke[0].LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/volcanoSmokeDic"));
                vsmoke[1].LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/volcanoSmokeDic"));
                vsmoke[2].LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/volcanoSmokeDic"));
                vsmoke[3].LoadContent(content.Load<Dictionary<string, Rectangle>>("UI/volcanoSmokeDic"));
                selectSound = content.Load<SoundEffect>("AudioData/Button_Press");
                bgSound = content.Load<Song>("AudioData/Main_Menu");
                buytex = content.Load<Texture2D>("UI/xtopurchase");
                // Music starts on activation; the 0.6 and 1.5 levels set here are the ones the
                // options screen restores when sound is switched back on.
                MediaPlayer.Play(bgSound);
                MediaPlayer.Volume = 1.5f;
                SoundEffect.MasterVolume = 0.6f;
                monkey = content.Load<Texture2D>("UI/monkey");

                // Random.Next excludes its upper bound, so this picks index 0, 1, 2 or 3.
                currentVolcano = random.Next(0, 4);


            }

        }

        /// <summary>
        /// Releases every asset loaded through this screen's ContentManager, including the textures
        /// the clouds and animations draw.
        /// </summary>
        public override void Unload()
        {
            content.Unload();
        }

        #endregion
        #region Update and Handle Input
        /// <summary>
        /// Input, including the base menu's own handling, is processed only while IsActive is true;
        /// otherwise the whole call does nothing.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (IsActive)
            {
                if (Guide.IsTrialMode) // purchase logic
                {
                    // Make sure this is happening on the FRONT edge of the press.
                    // (not continously when the X button is held)
                    if ((input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown( Buttons.X)))
                    {
                        // Buy if the press is on the Up, as also implied here by the check
                        // to see if X is UP in the CurrentGamePadState.
                        if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp( Buttons.X))
                        {
                            // Check to see if the Player is Signed In to Live and is 
                            // allowed to make a purchase.
                            if (SignedInGamer.SignedInGamers[this.ControllingPlayer.Value] != null)
                            {
                                // Make sure a dialog isn't already visible.
                                if (SignedInGamer.SignedInGamers[this.ControllingPlayer.Value].Privileges.AllowPurchaseContent && Guide.IsVisible == false)
                                {
                                    // The empty catch swallows any exception here, so a failure
                                    // partway through can leave only some of the screens removed.
                                    try
                                    {
                                        // Exit the trial and go buy the full product.
                                        Guide.ShowMarketplace(ControllingPlayer.Value);
                                        // Show the front door so the user comes back.
                                        foreach (GameScreen screen in ScreenManager.GetScreens())
                                            ScreenManager.RemoveScreen(screen);
                                        // Activate the first screens.
                                        ScreenManager.AddScreen(new BackgroundScreen("startmenu_background"),ControllingPlayer);
                                        // After every screen is cleared, the stack is rebuilt with
                                        // the start-menu background and the start screen, so this
                                        // menu is discarded.
                                        ScreenManager.AddScreen(new StartScreen(), ControllingPlayer);
                                    }
                                    catch
                                    {
                                        // Something crashed in the Guide calls.
                                        // Just continuing is the easiest remedy.
                                    }
                                }
                                else
                                {
                                    // Player was not allowed to make purchases
                                    ScreenManager.AddScreen(new MessageBoxScreen("Not allowed to purchase" ), ControllingPlayer);
                                }
                            }
                            else
                            {
                                // No player was signed in yet. Prompt for sign in and then
                                // come back and try again.
                                try
                                {
                                    // Make sure a dialog isn't already visible.
                                    if (Guide.IsVisible == false)
                                    {
                                        // This asks for one sign-in pane limited to online
                                        // profiles; the player must release X again after signing
                                        // in to reach the purchase branch.
                                        Guide.ShowSignIn(1, true);
                                    }
                                }
                                catch
                                {
                                    // Something crashed in the Guide calls.
                                    // Just continuing is the easiest remedy.
                                }
                            }
                        }
                    }
                }

                base.HandleInput(gameTime, input);
            }
        }
        /// <summary>
        /// Runs the base update and then ticks the score manager every frame, with no check on
        /// otherScreenHasFocus or coveredByOtherScreen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            if (!x)
            {
                x = true;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            sm.Update();

        }

        #endregion

        #region Draw
        /// <summary>
        /// Overridden Draw method type done for the the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Nothing is drawn unless IsActive is true, and since the clouds advance only when
            // drawn, they pause with everything else.
            if (this.IsActive)
            {
                ScreenManager.SpriteBatch.Begin();
                // Clouds are drawn first so the monkey picture and animations cover them.
                cloud1.DrawCloud(gameTime, ScreenManager.SpriteBatch);
                cloud2.DrawCloud(gameTime, ScreenManager.SpriteBatch);
                cloud3.DrawCloud(gameTime, ScreenManager.SpriteBatch);
                ScreenManager.SpriteBatch.Draw(monkey, new Rectangle(200, 0, 853, 720), Color.White);
                if (Guide.IsTrialMode)
                {
                    ScreenManager.SpriteBatch.Draw(buytex, new Vector2(395,620), Color.White);
                }
                fruitAnim1.Draw(gameTime, new Rectangle(500, 480, 120, 93));
                // The current puff plays once; on the first frame after it finishes, it is reset
                // and another index 0 to 3 is chosen, which can repeat the same volcano, and no
                // smoke is drawn on that frame.
                if (!vsmoke[currentVolcano].alreadyDone)
                {
                    vsmoke[currentVolcano].DrawOnce(gameTime, 0, 11, true);
                }
                else
                {
                    vsmoke[currentVolcano].Reset();
                    currentVolcano = random.Next(0, 4);
                }
                fruitAnim2.Draw(gameTime, new Rectangle(730, 480, 120, 93));
                monkeyAnim.Draw(gameTime,new Rectangle(620,230,133,170));
            
                ScreenManager.SpriteBatch.End();
                // Base drawing happens after End, so it lands above this scene.
                base.Draw(gameTime);
            }
        }



        #endregion
        #region Handle Input
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Opens chapter selection only once Storage.result reports completion; before that,
            // selecting Play only starts storage, so the player must select it again after the
            // operation completes.
            if (Storage.result.IsCompleted)
            {
                // This uses the same first-screen cast as CreditsSelected, so the first screen
                // must be the BackgroundScreen.
                foreach (BackgroundScreen gs in ScreenManager.GetScreens())
                {
                    gs.changeBG("LevelSelectionBG");
                    break;
                }
                MediaPlayer.Stop();
                selectSound.Play();
                ScreenManager.AddScreen(new ChapterSelection(), e.PlayerIndex);
            }
            else
            {
                Storage.StartStorage();
            }
            
        }



        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            selectSound.Play();
        }

        #endregion

        #region Handle Key Input
        /// <summary>
        /// Instead of leaving straight away, stacks a confirmation box; only its Accepted event is
        /// handled here, and that exits the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            selectSound.Play();
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to ZALRATIA?");
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            selectSound.Play();
            ScreenManager.Game.Exit();
        }
        #endregion
    }
}
