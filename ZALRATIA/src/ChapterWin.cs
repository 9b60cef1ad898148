/*
 * Shows the end-of-level result screen: a banner slides down from above the screen, the high score
 * fades in, and the earned stars appear one per second, each with a chime and a sparkle effect.
 * The constructor reads score and star counts from ScoreManager once, and Activate loads the
 * assets that Update and Draw then use, so Activate must run before either. HandleInput acts on
 * gamepad button releases. B returns to the menus, Y loads the next level and Start replays the
 * current one, and each first exits the gameplay screen passed in. Draw keeps its animation state
 * in fields that persist across frames.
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
    class ChapterWin : MenuScreen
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

        public ChapterWin(string you, Sprite bg,GameplayScreen gs,int lvlNo)
            : base(you, bg)
        {
            highscore = ScoreManager.Instance().GetHighscore();
            levelNo = lvlNo;
            gps = gs;
            ScreenBG = bg;
            // The banner starts 800 pixels above the top edge, and Draw eases it toward y = -10.
            startPos = new Vector2(423, -800f);
            endPos = new Vector2(423, -10);
            position = startPos;
            hstars = ScoreManager.Instance().GetHStars();
            stars = ScoreManager.Instance().GetStars();
            // The best-star count shown is raised to this run's count when the run beats it. For
            // example, a stored 1 with 3 earned shows 3 small stars; only the local copy changes.
            if (stars > hstars)
            {
                hstars = stars;                
            }
            
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            // Assets load only on a fresh activation, so a preserved instance keeps the assets it
            // already holds.
            if (!instancePreserved)
            {

                // A screen-owned ContentManager keeps these assets apart from the game's shared
                // content manager.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
                zalratia = content.Load<SoundEffect>("AudioData/EndPhrases/0");
                star = content.Load<Texture2D>("UI/star_1");
                smallStar = content.Load<Texture2D>("UI/star");
                starSound = content.Load<SoundEffect>("AudioData/Star");
                ChapWon = content.Load<Texture2D>("UI/ChapWon");
                scorefont = content.Load<SpriteFont>("asd");
                sparkles = new StarP(content, ScreenManager.SpriteBatch, new Vector2(496f, 330f));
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
                // frame, so a held button triggers only once. ControllingPlayer.Value throws if no
                // controlling player is set.
                if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.B) == true)
                    if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.B) == true)
                    {
                        gps.ExitScreen();
                        // The level number picks the menu to return to: level 21 returns to
                        // LevelSelection, while 22 and above return to FunInDaSun.
                        if (levelNo < 22)
                        {
                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
                        }
                        else
                        {
                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new FunInDaSun());
                        }
                    }
                if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.Y) == true)
                    if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.Y) == true)
                    {
                        gps.ExitScreen();
                        LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameplayScreen(levelNo + 1));
                    }
                if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.Start) == true) 
                    if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonUp(Buttons.Start) == true)
                    {
                        gps.ExitScreen();
                        // Start reloads the same level number rather than advancing.
                        LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameplayScreen(levelNo));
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
                // Each frame the banner moves 10% of the remaining distance. On the first frame y
                // goes from -800 to -800 + 0.1 × 790 = -721, and it then slows as it nears -10;
                // the speed depends on the frame rate.
                position = Vector2.Lerp(position, endPos, .1f);
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.Draw(ChapWon, position, Color.White);
                // The colour moves 5% of the way from transparent toward white each frame, so the
                // score, stars and small stars fade in together.
                c = Color.Lerp(c, Color.White, .05f);
                ScreenManager.SpriteBatch.DrawString(scorefont, highscore.ToString(), new Vector2(580, 150), c, 0, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0);

                // Star i appears once i seconds have passed since the start time, and the sparkle
                // emitter moves to the newest visible star. The emitter's x is 406 + 95i: 501, 596
                // and 691 for stars 1 to 3. Only i from 1 to 3 has a drawing branch.
                for (int i = 1; i <= stars; i++)
                {
                    if (i == 1)
                        if (gameTime.TotalGameTime.TotalSeconds > timePassed + 1)
                        {
                            sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                            ScreenManager.SpriteBatch.Draw(star, new Vector2(395 + (i * 95), 390), c);
                        }
                    if (i == 2)
                        if (gameTime.TotalGameTime.TotalSeconds > timePassed + 2)
                        {
                            sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                            ScreenManager.SpriteBatch.Draw(star, new Vector2(393 + (i * 95), 390), c);
                        }
                    if (i == 3)
                        if (gameTime.TotalGameTime.TotalSeconds > timePassed + 3)
                        {
                            sparkles.EmitterPos = new Vector2(406 + (i * 95), 345);
                             ScreenManager.SpriteBatch.Draw(star, new Vector2(388 + (i * 95), 390), c);
                        }
                    // Sparkles stop one second after the last star's reveal time. For example,
                    // with 2 stars they stop after 3 seconds.
                    if (gameTime.TotalGameTime.TotalSeconds > timePassed + stars + 1)
                    {
                        sparkles.Stop();
                    }
                }

                // starx is the reveal second for the next chime, and playBool stops the chimes
                // after the last one. With 2 stars: after 1 s starx becomes 2 and a chime plays;
                // after 2 s playBool turns false and the final chime plays.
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

                // The small stars for the best count sit in a row at x = 640 + 25i, so i = 1 gives
                // 665.
                for (int i = 1; i <= hstars; i++)
                {
                    ScreenManager.SpriteBatch.Draw(smallStar, new Vector2(640 + (i * 25), 155), c);
                }
                sparkles.Draw();

                ScreenManager.SpriteBatch.End();
            }
            // The base menu drawing runs even when the screen is not active, unlike the drawing
            // above.
            base.Draw(gameTime);
        }

    }
}
