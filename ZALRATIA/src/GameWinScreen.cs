/*
 * Shows the level result screen. It slides in the background sprite it was given, and when the win
 * flag is set it also fades in the high score, reveals stars with chimes and sparkles, and plays a
 * spoken phrase. The constructor takes the win flag and reads score and star counts from
 * ScoreManager, and Activate loads the assets that Update and Draw need, so it must run first.
 * HandleInput acts on gamepad button releases. B returns to the menus, and trial mode uses its own
 * background. Y works only after a win: it follows a fixed level order in trial mode, opens a
 * final screen after level 63, and otherwise loads the next level. Start replays the level.
 */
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
    class GameWinScreen : MenuScreen
    {
        Sprite ScreenBG; GameplayScreen gps;
        Vector2 startPos,endPos;
        int levelNo;
        Vector2 position;
		Vector2 oldPos;
        float ypos;
        MenuEntry resumeGameMenuEntry;
        MenuEntry nextLevel;
        MenuEntry quitGameMenuEntry;
        public SoundEffect zalratia { get; set; }
		Texture2D ChapWon;
        int highscore;
        int hstars;
		bool GameWon;
        SpriteFont scorefont;
        int stars;
        Texture2D star,smallStar;
        Color c = Color.Transparent;
        double timePassed;
        StarP sparkles;
        ContentManager content;
        Camera2D cam;
        Vector3 cameraPosition = new Vector3(0f, 50f, -200f);
        SoundEffect starSound;
        int starx = 1;
        bool playBool = true;

        public GameWinScreen(string you, Sprite bg,GameplayScreen gs,int lvlNo,bool win,Camera2D camera)
            : base(you, bg)
        {
            highscore = ScoreManager.Instance().GetHighscore();
            levelNo = lvlNo;
            gps = gs;
            ScreenBG = bg;
            startPos = new Vector2(423, -800f);
            endPos = new Vector2(423, 0);
            position = startPos;
			// The win flag controls three things: whether the phrase plays in Activate, whether Y
			// is handled, and whether the score and stars are drawn.
			GameWon = win;
            hstars = ScoreManager.Instance().GetHStars();
            stars = ScoreManager.Instance().GetStars();
            // The best-star count shown is raised to this run's count when the run beats it; only
            // the local copy changes.
            if (stars > hstars)
            {
                hstars = stars;                
            }
            cam = camera;
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            // Assets load only on a fresh activation, so a preserved instance keeps the assets it
            // already holds.
            if (!instancePreserved)
            {

                content = new ContentManager(ScreenManager.Game.Services, "Content");
                zalratia = content.Load<SoundEffect>("AudioData/EndPhrases/0");
                star = content.Load<Texture2D>("UI/star_1");
                smallStar = content.Load<Texture2D>("UI/star");
                starSound = content.Load<SoundEffect>("AudioData/Star");
                ChapWon = content.Load<Texture2D>("UI/ChapWon");
                scorefont = content.Load<SpriteFont>("asd");
                sparkles = new StarP(content, ScreenManager.SpriteBatch, new Vector2(496f, 330f));
                // The phrase plays once, on activation, and only for a win.
                if (GameWon)
                {
                    zalratia.Play();
                }
                DisableBack();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,bool coveredByOtherScreen)
        {
            // sparkles is created in Activate, so calling this before activation would dereference
            // null.
            sparkles.Update(gameTime);
          
            base.Update(gameTime, otherScreenHasFocus,coveredByOtherScreen);
            
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (IsActive)
            {
                base.HandleInput(gameTime, input);
                // The nested checks fire on release: the button was down last frame and is up this
                // frame. ControllingPlayer.Value throws if no controlling player is set.
                if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.B) == true)
                    if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.B) == true)
                    {
                        gps.ExitScreen();
                        // In trial mode, B always returns to LevelSelection over the trial
                        // background, whatever the level number. Outside trial mode, levels from
                        // 22 up return to FunInDaSun instead.
                        if (Guide.IsTrialMode)
                        {
                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new BackgroundScreen("LevelSelectionTrialBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
                        }
                        else
                        {
                            if (levelNo < 22)
                            {
                                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
                            }
                            else
                            {
                                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new FunInDaSun());
                            }
                        }
                    }
                if (GameWon)
                {
                    if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.Y) == true)
                        if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.Y) == true)
                        {
                            // In trial mode, Y follows a fixed chain instead of counting up: 3 →
                            // 14 → 10 → 22 → 58, and after 58 it returns to level selection. Any
                            // other level goes to levelNo + 1. In this branch the load is
                            // requested before the gameplay screen exits.
                            if (Guide.IsTrialMode)
                            {
                                int trialNum = levelNo;
                                if (levelNo == 22)
                                {
                                    trialNum = 58;
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(trialNum));
                                }
                                else if (levelNo == 10)
                                {
                                    trialNum = 22;
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(trialNum));
                                }
                                else if (levelNo == 14)
                                {
                                    trialNum = 10;
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(trialNum));
                                }
                                else if (levelNo == 3)
                                {
                                    trialNum = 14;
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(trialNum));
                                }
                                else if (levelNo == 58)
                                {
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new BackgroundScreen("LevelSelectionTrialBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
                                }
                                else
                                {
                                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(levelNo + 1));
                                }
                                gps.ExitScreen();
                            }
                            else if (levelNo == 63)
                            {
                                ScreenManager.AddScreen(new FinalScreen(), ControllingPlayer);
                            }
                            else
                            {
                                
                                // Any other level in full mode loads levelNo + 1; for example,
                                // level 40 is followed by 41.
                                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(levelNo + 1));
                                gps.ExitScreen();
                            }

                        }
                }
                if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.Start) == true)
                    if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.Start) == true)
                    {
                        gps.ExitScreen();
                        // Start reloads the same level number.
                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen(levelNo));
                    }
            }
        }
        

        public override void Draw(GameTime gameTime)
        {
            // Zero marks the start time as unset, so the first Draw records the total game time,
            // and every star reveal is timed as an offset from it.
            if (timePassed == 0)
            {
                timePassed = gameTime.TotalGameTime.TotalSeconds;
            }
            if (IsActive)
            {
                // Each frame the sprite moves 10% of the remaining distance toward y = 0. On the
                // first frame y goes from -800 to -720.
                position = Vector2.Lerp(position, endPos, .1f);
               
                ScreenManager.SpriteBatch.Begin();
                // The background drawn here is the texture of the sprite passed to the
                // constructor.
                ScreenManager.SpriteBatch.Draw(ScreenBG.Texture, position, Color.White);

                // On a loss only the sliding background is drawn, and the score, stars and chimes
                // are skipped.
                if (GameWon)
                {
                    c = Color.Lerp(c, Color.White, .05f);
                    ScreenManager.SpriteBatch.DrawString(scorefont, highscore.ToString(), new Vector2(590, 150), c, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0);

                    // Star i appears once i seconds have passed. All three stars share the offset
                    // 396 + 95i at y = 330, giving x positions 491, 586 and 681. Only i from 1 to
                    // 3 has a drawing branch.
                    for (int i = 1; i <= stars; i++)
                    {
                        if (i == 1)
                            if (gameTime.TotalGameTime.TotalSeconds > timePassed + 1)
                            {
                                sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                                ScreenManager.SpriteBatch.Draw(star, new Vector2(396 + (i * 95), 330), c);
                            }
                        if (i == 2)
                            if (gameTime.TotalGameTime.TotalSeconds > timePassed + 2)
                            {
                                sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                                ScreenManager.SpriteBatch.Draw(star, new Vector2(396 + (i * 95), 330), c);
                            }
                        if (i == 3)
                            if (gameTime.TotalGameTime.TotalSeconds > timePassed + 3)
                            {
                                sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                                ScreenManager.SpriteBatch.Draw(star, new Vector2(396 + (i * 95), 330), c);
                            }
                        // Sparkles stop one second after the last star's reveal time.
                        if (gameTime.TotalGameTime.TotalSeconds > timePassed + stars + 1)
                        {
                            sparkles.Stop();
                        }
                    }
                    // One chime plays per reveal second until starx reaches the star count; then
                    // playBool turns false. With 3 stars, chimes play after 1, 2 and 3 seconds.
                    if (gameTime.TotalGameTime.TotalSeconds > timePassed + starx && playBool == true)
                    {
                        if (starx < stars)
                        {
                            starx++;
                        }
                        else
                        {
                            playBool = false;
                        }
                        starSound.Play();
                    }
                    // The small stars for the best count sit at x = 660 + 25i, so 3 stars span 685
                    // to 735.
                    for (int i = 1; i <= hstars; i++)
                    {
                        ScreenManager.SpriteBatch.Draw(smallStar, new Vector2(660 + (i * 25), 155), c);
                    }
                    sparkles.Draw();
                }

                ScreenManager.SpriteBatch.End();
                // Here the base menu drawing happens only while the screen is active.
                base.Draw(gameTime);
            }
        }

    }

}
