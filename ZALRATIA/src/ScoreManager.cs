/*
 * Tracks the score for the level being played and that level's saved best. Instance(screenManager,
 * level) builds a fresh manager, and the parameterless Instance returns it to other callers such
 * as enemies. Update polls an asynchronous Storage load and, once it completes, reads this level's
 * saved highscore and stars a single time, guarded by collected. Stars come from two score
 * thresholds supplied through SetCP. SaveScores writes a new record, and changes the chapter
 * totals by the difference, only when the current score beats the saved one.
 */
using LevelLib;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DPSF;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using GameStateManagement;

namespace ZALRATIA
{
    partial class ScoreManager
    {
        static ScoreManager _instance;
        private ContentManager content;

        private Texture2D numTex;
        private Texture2D hs;
        private Texture2D quickshot;
        public Boolean quickShotEnable;
        
        public Boolean quick;
        
        public SpriteFont numbers;

        /// <summary>
        /// Holds two ascending thresholds: a score above index 0 earns 2 stars and a score above
        /// index 1 earns 3. The field is static, so every instance shares the array set last.
        /// </summary>
        static int[] scoreCP;

        Dictionary<string, Rectangle> numDict;

        int deadEnemies;
        int score;
        int highscore;
        int lvlNo;
        int stars;
        int hstars;
        int Chapter;
        int totalScore;
        int totalStars;

        /// <summary>
        /// Becomes true once the save has been read, which stops later calls from loading it again.
        /// </summary>
        public Boolean collected;
        
        LevelLib.ScoreData scoreD;
        public ScoreManager(ScreenManager screenManager, int LvlNo)
        {
            quickShotEnable = true;
            content = new ContentManager(screenManager.Game.Services, "Content");
            spriteBatch = new SpriteBatch(screenManager.Game.GraphicsDevice);
            numbers = content.Load<SpriteFont>("asd");
            scoreD = new LevelLib.ScoreData(0,0);
            score = 0;
            // Levels below 22 count toward chapter 1 totals, all others toward chapter 2.
            if (LvlNo < 22)
            {
                Chapter = 1;
            }
            else
            {
                Chapter = 2;
            }
            numTex = content.Load<Texture2D>("UI/score_display");
            hs = content.Load<Texture2D>("UI/highscore");
            quickshot = content.Load<Texture2D>("UI/quick shot");
            scoreCP = new int[2];
            lvlNo = LvlNo;
        }
        public void SetCP(int[] cp)
        {
            scoreCP = cp;
        }
        public int GetStars()
        {
            // The comparisons are strict. With thresholds {10000, 20000}, scores of 15000 and
            // 20000 both give 2 stars, 20001 gives 3, and anything up to 10000 gives 1.
            if (score > scoreCP[1])
            {
                stars = 3;
            }
            else if (score > scoreCP[0])
            {
                stars = 2;
            }
            else
            {
                stars = 1;
            }
            return stars;
        }
        public void Update()
        {
            // After more than three plays the quick-shot option is turned off.
            if (Storage.plays > 3)
            {
                quickShotEnable = false;
            }
            // The first call starts the storage operation; later calls wait for its result to
            // complete before reading the save.
            if (Storage.result == null && !collected)
            {
                Storage.StartStorage();
            }
            else if (Storage.result.IsCompleted && !collected)
            {
                scoreD = Storage.LoadData("LevelSaves");
                highscore = scoreD.score[lvlNo];
                hstars = scoreD.stars[lvlNo];
                collected = true;
            }
            Storage.Update();
        }
        
        public int GetStars(int lvl)
        {
            // Reads and caches the whole save the first time storage is ready, and returns 0 stars
            // for any level before that.
            if (Storage.result.IsCompleted == true && !collected)
            {
                scoreD = Storage.LoadData("LevelSaves");
                collected = true;
                return scoreD.stars[lvl];
            }
            else if (collected)
            {
                return scoreD.stars[lvl];
            }
            else
            {
                return 0;
            }
        }
        public LevelLib.ScoreData GetData(string filename)
        {
            if (Storage.result.IsCompleted == true && !collected)
            {
                scoreD = Storage.LoadData("LevelSaves");
                collected = true;
                return scoreD;
            }
            else if (collected)
            {
                return scoreD;
            }
            else
            {
                // Until storage is ready, callers get an empty ScoreData instead of the cached
                // one.
                return new LevelLib.ScoreData(0,0);
            } 
        }
        public LevelLib.ScoreData GetAllScores(int startLevel, int EndLevel)
        {
            int totalScores = 0;
            int totalStars = 0;
            // The range includes both ends, and the save is read again on each pass; for example,
            // levels 1 to 3 add up three entries.
            for(int i = startLevel; i <=EndLevel; ++i)
            {
                LevelLib.ScoreData d = Storage.LoadData("LevelSaves");
                totalScores += d.score[i];
                totalStars += d.stars[i];
            }
            return new ScoreData(totalScores,totalStars);
        }
        public int GetHStars()
        {
            return hstars;
        }
        public static ScoreManager Instance(ScreenManager screenM, int LvlNo)
        {
            // Each call replaces the shared instance, so the score held by the previous one is
            // dropped.
            _instance = new ScoreManager(screenM, LvlNo);
            return _instance;
        }
        public static ScoreManager Instance()
        {
            return _instance;
        }
        public void AddScores(int x)
        {
            score += x;
        }
        public int GetScore()
        {
            return score;
        }
        public int GetHighscore()
        {
           
            // Returns the larger of the saved best and the current score, so the result climbs
            // with the current score once the saved record is passed.
            if (highscore > score)
            {
                return highscore;
            }
            else
            {
                return score;
            }
        }
       
        public void DisplayScores()
        {
            spriteBatch.Begin();
            spriteBatch.Draw(numTex, new Rectangle(940, 80, numTex.Width, numTex.Height), Color.White);
            spriteBatch.DrawString(content.Load<SpriteFont>("asd"), score.ToString(), new Vector2(1060, 70), Color.White);
            if (quick)
            {
                spriteBatch.Draw(quickshot, new Vector2(300, 50), Color.White);
            }
            // The highscore badge appears only after a positive saved highscore has been loaded.
            if (highscore > 0)
            {
                spriteBatch.Draw(hs, new Rectangle(940, 30, hs.Width, hs.Height), Color.White);
                spriteBatch.DrawString(content.Load<SpriteFont>("asd"), highscore.ToString(), new Vector2(1130, 20), Color.White);
            }
            spriteBatch.End();
        }
        public void AddDead()
        {
            deadEnemies++;
        }
        public int GetDead()
        {
            return deadEnemies;
        }
        public void Reset()
        {
            // Only the score is cleared; the dead-enemy count keeps its value.
            score = 0;
        }
        public void SaveScores()
        {
            if (score > scoreCP[1])
            {
                stars = 3;
            }
            else if (score > scoreCP[0])
            {
                stars = 2;
            }
            else
            {
                stars = 1;
            }

            // highscore and hstars stay 0 until Update has read the save, so this comparison
            // depends on that load. Chapter totals grow by the improvement: replacing a best of
            // 12000 with 2 stars by 25000 with 3 stars adds 13000 and 1.
            if (score > highscore)
            {
                LevelLib.ScoreData x = scoreD;
                x.score[lvlNo] = score;
                x.stars[lvlNo] = stars;
                if (Chapter == 1)
                {
                    x.totalScoreC1 = x.totalScoreC1 + (score - highscore);
                    x.totalStarsC1 = x.totalStarsC1 + (stars - hstars);
                }
                else
                {
                    x.totalScoreC2 = x.totalScoreC2 + (score - highscore);
                    x.totalStarsC2 = x.totalStarsC2 + (stars - hstars);
                }
                Storage.SaveHighScores(x, "LevelSaves");
            }
        }
    }
}
