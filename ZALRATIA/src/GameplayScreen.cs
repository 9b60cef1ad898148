/*
 * Runs one level as a game screen. Activate loads fonts, sprites, sounds and songs, creates or
 * clears the physics world and the camera, adds a ground edge and builds a LevelManager for the
 * chosen level number. Each Update copies the level's win and lose flags and shows a result screen
 * once per level end; while the screen is active it also runs the scripted camera intro, steps the
 * physics world with a capped time step, and updates the level and the camera. HandleInput turns
 * gamepad input into camera moves, zoom, trial purchase and pause, then passes it to the
 * LevelManager. Draw renders the level in camera space and the score and trial overlay in screen
 * space. A small static Logger appends lines to a text file.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Storage;
using FarseerPhysics.Dynamics.Contacts;
using System.IO;
using FarseerPhysics.DebugViews;
using Microsoft.Xna.Framework.Media;

namespace ZALRATIA
{
    partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Created on the first fresh activation, reused afterwards, and unloaded in Unload.
        /// </summary>
        public ContentManager content;
        Random random = new Random();
        private SpriteFont gameFont;
        private Song[] wave;
        private Song[] seagulls;
        private SoundEffect win;
        private SoundEffect lose;
        /// <summary>
        /// Gravity is (0, 7), so positive y points down, matching screen coordinates.
        /// </summary>
        public World world;
        private ScoreManager scoreMan;
        /// <summary>
        /// Background for the chapter-won screen that is pushed after level 21 is won.
        /// </summary>
        Texture2D ChapWon;
        DebugViewXNA debug;
        /// <summary>
        /// True until the intro camera sweep ends, the left stick moves or the player zooms out;
        /// while it is true CamUpdate keeps the score at zero.
        /// </summary>
        bool levelStart;
        Sprite blockSprite;
        Sprite gameOverBG;
        Sprite gameLostBG;
        Sprite cataleft;
        Sprite cataright;
        Sprite xtobuy;
        Body ground;

        public Camera2D Camera;
     
        InputManager input;
        /// <summary>
        /// Ranges from 0 to 1 in steps of 1/32 per update; HandleInput ignores input unless it is
        /// below 0.3.
        /// </summary>
        float pauseAlpha;
        /// <summary>
        /// Start or Back on a gamepad, or Escape on the keyboard, opens the pause menu.
        /// </summary>
        InputAction pauseAction = new InputAction(
                new Buttons[] { Buttons.Start, Buttons.Back },
                new Keys[] { Keys.Escape }, true);
        Vector2 force;
        short[] linePoints;
        SpriteFont spriteFont;
        LevelManager levelMan;
        Sprite trollface;
        /// <summary>
        /// gameWin and gameLose mirror the level manager's flags each update; EndOfGame latches so
        /// that the result screen, the sound and the music stop happen once until Reset.
        /// </summary>
        bool gameWin;
        bool gameLose;
        bool EndOfGame;
        int LevelNo;
        /// <summary>
        /// Progress through the button sequence in CheatCode; at 12, Draw shows the extra text and
        /// image.
        /// </summary>
        int cheat;
        bool fuckit;
        /// <summary>
        /// Picks which of the three wave songs plays.
        /// </summary>
        Random r;
        /// <summary>
        /// camTrans is set once when the intro sweep starts, and camTime records the game time in
        /// seconds at that moment; the pan to the left begins one second later.
        /// </summary>
        bool camTrans;
        float camTime;
        bool focus;
        public float extraTime;
        

        public GameplayScreen(int level)
        {
            cheat = 0;
            LevelNo = level;
            // The on-transition of 1.5 s drives the fade that Draw applies through
            // TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            gameWin = false;
            gameLose = false;
            EndOfGame = false;
            levelStart = true;
            r = new Random();
        }

        public override void Activate(bool instancePreserved)
        {
            // Setup runs only when the instance is not preserved. The camera and world are reset
            // or cleared when they already exist, so a reactivation starts clean and does not
            // build a second world.
            if (!instancePreserved)
            {
                if (content == null)
                {
                    content = new ContentManager(ScreenManager.Game.Services, "Content");
                }
                gameFont = content.Load<SpriteFont>("gamefont");
                if (Camera == null)
                {
                    Camera = new Camera2D(ScreenManager.GraphicsDevice);
                }
                else
                {
                    Camera.ResetCamera();
                }
                Camera.Zoom = 1f;
                if (world == null)
                {
                    world = new World(new Vector2(0f, 7f));
                }
                else
                {
                    world.Clear();
                }
                // A separate batch for screen-space drawing (score and trial overlay), begun
                // without the camera transform.
                scoreBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
                scoreMan = ScoreManager.Instance(ScreenManager, LevelNo);
                levelMan = new LevelManager(content, world, ScreenManager.SpriteBatch, LevelNo, Camera);
                // Clears the score before the level starts; the level manager has already been
                // built against this level number.
                scoreMan.Reset();
                extraTime = 7.0f;

                // Ground edge from x = -2260 to 2260 pixels at y = 480, converted to simulation
                // units; BodyId 21 tags this body.
                ground = BodyFactory.CreateEdge(world, ConvertUnits.ToSimUnits(-2260f, 480f), ConvertUnits.ToSimUnits(2260f, 480f));
                ground.BodyId = 21;


                spriteFont = content.Load<SpriteFont>("font");
                
                force = Vector2.Zero;
                blockSprite = new Sprite(content.Load<Texture2D>("d1"));
                cataleft=new Sprite(content.Load<Texture2D>("sling_left"));
                cataright=new Sprite(content.Load<Texture2D>("sling_right"));
                trollface=new Sprite(content.Load<Texture2D>("trollface"));
                win=content.Load<SoundEffect>("AudioData/Level_Completed");
                lose = content.Load<SoundEffect>("AudioData/Level_Failed");
                xtobuy=new Sprite(content.Load<Texture2D>("UI/xtopurchase"));
                ChapWon=content.Load<Texture2D>("UI/ChapWon");
                // The level-cleared background uses a 1920x1680 source rectangle.
                gameOverBG=new Sprite(content.Load<Texture2D>("UI/level_cleared"), new Rectangle(0, 0, 1920, 1680));
                gameLostBG=new Sprite(content.Load<Texture2D>("UI/level_fail"));
                // The handler is attached on every fresh activation and detached when the level
                // ends or the screen is unloaded.
                MediaPlayer.MediaStateChanged += MediaPlayer_MediaStateChanged;
                gameLose = levelMan.gameOver;
                wave = new Song[3];
                seagulls = new Song[3];
                // i runs from 1 to 3, loading Waves_1..3 and Seagulls_1..3 into indices 0..2.
                for (int i = 1; i < 4; i++)
                {
                    wave[i - 1] = content.Load<Song>("AudioData/Waves_" + i);
                    seagulls[i - 1] = content.Load<Song>("AudioData/Seagulls_" + i);
                }
                // The camera starts at x = 940 in CameraStart; the intro in CamUpdate moves it
                // from there.
                Camera.Position = new Vector2(940f, 0f);
                Camera.CameraState = CamState.CameraStart;
                // Keeps the time spent loading from counting as one long first frame.
                ScreenManager.Game.ResetElapsedTime();
                MediaPlayer.IsMuted = false;
                MediaPlayer.Volume=1.5f;
                // r.Next(0, 3) returns 0, 1 or 2, one index into the wave array.
                MediaPlayer.Play(wave[r.Next(0, 3)]);
            }
        }

        /// <summary>
        /// While the level runs, restarts a random wave track whenever playback leaves the Playing
        /// state, so ambient sound loops with variety. Errors from Play are swallowed.
        /// </summary>
        void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            if (MediaPlayer.State != MediaState.Playing)
            {
                try
                {
                    MediaPlayer.Play(wave[r.Next(0, 3)]);
                }
                catch { }
            }
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Input is ignored while the screen is inactive or while the pause fade has reached
            // 0.3, for example when a pause menu covers it.
            if (IsActive && pauseAlpha < 0.3f)
            {
                // Defaults to pad 0 when no controlling player is set.
                int playerIndex = 0;

                if (ControllingPlayer.HasValue)
                    playerIndex = (int)ControllingPlayer.Value;
                if (levelStart)
                {
                    // Any left-stick deflection during the intro skips it: the camera goes idle on
                    // the right, tracking turns on, and levels 1, 3, 10, 22 and 38 push their
                    // how-to screen. The same level list appears in CamUpdate.
                    if (input.CurrentGamePadStates[playerIndex].ThumbSticks.Left.Length() > 0)
                    {
                        Camera.CameraState = CamState.IdleRight;
                        levelStart = false;
                        Camera.isTracking = true;
                        if (LevelNo == 1)
                        {
                            ScreenManager.AddScreen(new HowToPlay("how to"), null);
                        }
                        if (LevelNo == 3)
                        {
                            ScreenManager.AddScreen(new HowToPlay("bananaxbox"), null);
                        }
                        if (LevelNo == 10)
                        {
                            ScreenManager.AddScreen(new HowToPlay("grapexbox"), null);
                        }
                        if (LevelNo == 22)
                        {
                            ScreenManager.AddScreen(new HowToPlay("pineapplexbox"), null);
                        }
                        if (LevelNo == 38)
                        {
                            ScreenManager.AddScreen(new HowToPlay("mangoxbox"), null);
                        }
                    }
                }
                GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];
                // True while the pad is unplugged after it had been connected; it opens the pause
                // menu further down.
                bool gamePadDisconnected = !gamePadState.IsConnected &&
                                              input.GamePadWasConnected[playerIndex];

                if (Guide.IsTrialMode)
                {
                    // A release of X (down last frame, up now) counts. A signed-in gamer who may
                    // purchase is sent to the marketplace, and this screen is replaced by the
                    // start menu. A player without purchase rights gets a message. With no
                    // signed-in gamer, a one-pane, online-only sign-in is shown. Exceptions from
                    // the Guide are swallowed.
                    if (input.LastGamePadStates[(int)ControllingPlayer].IsButtonDown(Buttons.X))
                    {
                        if (input.CurrentGamePadStates[(int)ControllingPlayer].IsButtonUp(Buttons.X))
                        {
                            if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
                            {
                                if (Gamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent && Guide.IsVisible == false)
                                {
                                    try
                                    {
                                        Guide.ShowMarketplace(ControllingPlayer.Value);
                                        ScreenManager.AddScreen(new BackgroundScreen("startmenu_background"), ControllingPlayer);
                                        ScreenManager.AddScreen(new StartScreen(), ControllingPlayer);
                                        ScreenManager.RemoveScreen(this);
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
                                    if (Guide.IsVisible == false)
                                    {
                                        Guide.ShowSignIn(1, true);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                // CheatCode always reads pad 0, whichever player controls the screen.
                CheatCode(input);
                // Pushing the right stick left or right sends the camera to that side.
                if (input.CurrentGamePadStates[playerIndex].IsButtonDown(Buttons.RightThumbstickLeft))
                {
                    Camera.CameraState = CamState.OnLeft;
                }
                else if (input.CurrentGamePadStates[playerIndex].IsButtonDown(Buttons.RightThumbstickRight))
                {
                    Camera.CameraState = CamState.OnRight;
                }

                // Each trigger changes the zoom by up to 0.01 per update. Example: holding the
                // right trigger fully takes the zoom from 1.0 to 1.5 in 50 updates. Pressing the
                // right trigger also moves the camera to the left side.
                Camera.Zoom -= gamePadState.Triggers.Left / 100f;
                if (gamePadState.Triggers.Right > 0)
                {
                    Camera.CameraState = CamState.OnLeft;
                }
                Camera.Zoom += gamePadState.Triggers.Right / 100f;

                // The level manager gets the input after the camera has handled it, and before the
                // pause check.
                levelMan.HandleInput(gameTime, input, playerIndex);


                PlayerIndex player;
                if (pauseAction.Evaluate(input, ControllingPlayer, out player) || gamePadDisconnected)
                {
                    ScreenManager.AddScreen(new PauseMenuScreen(LevelNo), ControllingPlayer);
                }
                base.HandleInput(gameTime, input);
            }
        }
        private void CamUpdate(GameTime gameTime)
        {
            // Both bounds scale with (Zoom - 0.5). Example: at Zoom 1 the factor is 0.5, so
            // MinPosition is (-671, 184) and MaxPosition is (321, 184), which fixes y at 184.
            Camera.MinPosition = new Vector2((-1340f * (-0.5f + Camera.Zoom)) - 1f, (420f * (-0.5f + Camera.Zoom)) - 26f);
            Camera.MaxPosition = new Vector2((640f * (-0.5f + Camera.Zoom)) + 1f, (420f * (-0.5f + Camera.Zoom)) - 26f);

            if (levelStart)
            {
                // Adding the negative of the current score sets it to zero on every intro frame.
                scoreMan.AddScores(-scoreMan.GetScore());
                // Zooming out below 1 during the intro ends it, just as the left stick does in
                // HandleInput.
                if (Camera.Zoom < 1f)
                {
                    Camera.CameraState = CamState.IdleRight;
                    levelStart = false;
                    Camera.isTracking = true;
                    if (LevelNo == 1)
                    {
                        ScreenManager.AddScreen(new HowToPlay("how to"), ControllingPlayer);
                    }
                    if (LevelNo == 3)
                    {
                        ScreenManager.AddScreen(new HowToPlay("bananaxbox"), ControllingPlayer);
                    }
                    if (LevelNo == 10)
                    {
                        ScreenManager.AddScreen(new HowToPlay("grapexbox"), ControllingPlayer);
                    }
                    if (LevelNo == 22)
                    {
                        ScreenManager.AddScreen(new HowToPlay("pineapplexbox"), ControllingPlayer);
                    }
                    if (LevelNo == 38)
                    {
                        ScreenManager.AddScreen(new HowToPlay("mangoxbox"), ControllingPlayer);
                    }
                }
                // On the first intro frame the camera is at x = 940, not 320, so this branch
                // records the start time once and jumps the camera to x = 660, with y taken from
                // the same zoom formula as the bounds.
                if (Camera.Position.X != 320 && !camTrans)
                {
                    camTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    camTrans = true;
                    Camera.Position = new Vector2(660, (420 * (Camera.Zoom - 0.5f)) - 26);
                }


                else if (Camera.Position.X>-670)
                {
                    if (gameTime.TotalGameTime.TotalSeconds > camTime + 1)
                    {
                        Camera.CameraState = CamState.OnLeft;
                    }
                }
                else
                {
                    // Once x reaches -670 or less, the intro ends: the how-to screen for this
                    // level is pushed and the camera idles on the left.
                    if (LevelNo == 1)
                    {
                        ScreenManager.AddScreen(new HowToPlay("how to"), ControllingPlayer);
                    }
                    if (LevelNo == 3)
                    {
                        ScreenManager.AddScreen(new HowToPlay("bananaxbox"), ControllingPlayer);
                    }
                    if (LevelNo == 10)
                    {
                        ScreenManager.AddScreen(new HowToPlay("grapexbox"), ControllingPlayer);
                    }
                    if (LevelNo == 22)
                    {
                        ScreenManager.AddScreen(new HowToPlay("pineapplexbox"), ControllingPlayer);
                    }
                    if (LevelNo == 38)
                    {
                        ScreenManager.AddScreen(new HowToPlay("mangoxbox"), ControllingPlayer);
                    }
                    levelStart = false;
                    Camera.CameraState = CamState.IdleLeft;
                }
            }
                
            else
            {
                // After the intro, y stays on 420 * (Zoom - 0.5) - 26, the same value both bounds
                // use, while x is left to the camera.
                Camera.Position = new Vector2(Camera.Position.X, (420 * (Camera.Zoom - 0.5f)) - 26);
            }
        }      

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false keeps the base class from transitioning this screen off when a popup
            // covers it; the real flag still drives pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);
            focus = otherScreenHasFocus;

            // The flags are read on every update, even while the screen is inactive.
            gameWin = levelMan.gameWin;
            gameLose = levelMan.gameOver;
            scoreMan.Update();

            if (coveredByOtherScreen)
            {
                // The fade moves 1/32 per update, so going from 0 to 1 takes 32 updates.
                pauseAlpha = Math.Min(pauseAlpha + (1f/32f), 1);
            } 
            else
            {
                pauseAlpha = Math.Max(pauseAlpha - (1f/32f), 0);
            }
            // Because of the else-if, a win is chosen over a loss when both are set in the same
            // frame. Scores are saved only on a win.
            if (gameWin && EndOfGame == false)
            {
                scoreMan.SaveScores();
                ScreenManager.AddScreen(new GameWinScreen(" ", gameOverBG, this, LevelNo, true, Camera), ControllingPlayer);
                if (LevelNo == 21) { ScreenManager.AddScreen(new ChapterWin(" ", new Sprite(ChapWon), this, LevelNo), ControllingPlayer); }
                //Display ChapterWon Screen

                MediaPlayer.MediaStateChanged -= MediaPlayer_MediaStateChanged;
                MediaPlayer.Stop();
                win.Play();
                EndOfGame = true;
            }
            else if (gameLose && EndOfGame == false)
            {
                ScreenManager.AddScreen(new GameWinScreen(" ", gameLostBG, this, LevelNo, false, Camera), ControllingPlayer);
                MediaPlayer.MediaStateChanged -= MediaPlayer_MediaStateChanged;
                MediaPlayer.Stop();
                lose.Play();
                EndOfGame = true;
            }

            // Only the active screen updates the camera, physics and level, in this order. The
            // physics step is capped at 1/30 s: a 0.1 s frame advances the world by only about
            // 0.033 s, which keeps large jumps out of the simulation.
            if (IsActive)
            {
                CamUpdate(gameTime);
                world.Step(Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, (1f / 30f)));
                levelMan.Update(gameTime);
                Camera.Update(gameTime);
            }
        }

        /// <summary>
        /// Accepts every contact by returning true; its signature matches Farseer's OnCollision
        /// delegate.
        /// </summary>
        public bool OnCollision(Fixture f1, Fixture f2, Contact contact)
        {
            return true;
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The world batch draws through Camera.View. The level manager was given this same
            // SpriteBatch, so levelMan.Draw draws in camera space. scoreBatch is begun alongside
            // it for screen space.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Camera.View);
            scoreBatch.Begin();
            levelMan.Draw(gameTime);

            // The two halves of the sling are drawn at fixed world positions, at 0.4 scale.
            spriteBatch.Draw(cataleft.Texture, new Vector2(-940, 366), null, Color.White, 0, cataleft.Origin, 0.4f, SpriteEffects.None, 0);
            spriteBatch.Draw(cataright.Texture, new Vector2(-920, 400), null, Color.White, 0, cataright.Origin, 0.4f, SpriteEffects.None, 0);

            if(cheat==12)
            {
                spriteBatch.DrawString(spriteFont, "OMG THIS IS FUNNY", new Vector2(0, 0), Color.Blue);
                spriteBatch.Draw(trollface.Texture,new Vector2(0,0),Color.Lerp(Color.Blue,Color.White,10));
            }
      
            // Both batches are deferred and the world batch ends first, so the trial prompt and
            // the scores are drawn on top of the level.
            spriteBatch.End();
            
            if (Guide.IsTrialMode)
            {
                // The purchase prompt sits at (394, 620) in screen pixels, unaffected by the
                // camera.
                scoreBatch.Draw(xtobuy.Texture, new Vector2(394, 620), Color.White);
            }
            
            scoreMan.DisplayScores();
            scoreBatch.End();

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Example: fully transitioned on (TransitionAlpha 1) with pauseAlpha 1 gives
                // Lerp(0, 1, 0.5) = 0.5, a half-dark overlay.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
                ScreenManager.FadeBackBufferToBlack(alpha);
            }

        }
        private void CheatCode(InputState input)
        {
            // The sequence is Up, Up, Down, Down, Left, Right, Left, Right, A, B, A, B on pad 0,
            // one step per matched check. Because of the if/else-if pairs, one release of Up or
            // Down advances only one step per call. A wrong button leaves the progress unchanged.
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadUp) && input.CurrentGamePadStates[0].IsButtonUp(Buttons.DPadUp) && cheat == 0)
            {
                cheat++;
            }
            else if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadUp) && input.CurrentGamePadStates[0].IsButtonUp(Buttons.DPadUp) && cheat == 1)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadDown) && input.CurrentGamePadStates[0].IsButtonUp(Buttons.DPadDown) && cheat == 2)
            {
                cheat++;
            }
            else if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadDown) && input.CurrentGamePadStates[0].IsButtonUp(Buttons.DPadDown) && cheat == 3)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadLeft) && input.CurrentGamePadStates[0].IsButtonUp(Buttons.DPadLeft) && cheat == 4)
            {
                cheat++;
            }
            // From step 5 on, the checks match a button held down in both frames rather than a
            // release.
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadRight) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.DPadRight) && cheat == 5)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadLeft) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.DPadLeft) && cheat == 6)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.DPadRight) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.DPadRight) && cheat == 7)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.A) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.A) && cheat == 8)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.B) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.B) && cheat == 9)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.A) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.A) && cheat == 10)
            {
                cheat++;
            }
            if (input.LastGamePadStates[0].IsButtonDown(Buttons.B) && input.CurrentGamePadStates[0].IsButtonDown(Buttons.B) && cheat == 11)
            {
                cheat++;
            }
        }

        public override void Deactivate()
        {
            // Stops the music whenever the screen is deactivated; the state-change handler stays
            // attached.
            MediaPlayer.Stop();
            base.Deactivate();
        }

        public override void Unload()
        {
            // Detaching from the static MediaPlayer event stops it from referencing this screen
            // and replaying songs after unload; content.Unload then releases everything loaded
            // through this manager.
            MediaPlayer.MediaStateChanged -= MediaPlayer_MediaStateChanged;
            content.Unload();
        }

        public void Reset()
        {
            // Update copies gameWin and gameLose from the level manager on its next call, so only
            // the EndOfGame reset lasts. If the level manager still reports an ending, the result
            // screen appears again.
            gameLose = false;
            gameWin = false;
            EndOfGame = false;
        }
    }

    public static class Logger {

        /// <summary>
        /// Opened when the class is first used. FileMode.Append creates test.txt in the working
        /// directory if it is missing and keeps earlier lines.
        /// </summary>
        private static FileStream fs = new FileStream("test.txt", FileMode.Append);
        private static StreamWriter sw = new StreamWriter(fs);

        public static void LogToFile(String message) {
            sw.WriteLine(message);
            // Setting AutoFlush to true flushes the writer, so each message reaches the file
            // before the call returns.
            sw.AutoFlush = true;
        }
    }
}
