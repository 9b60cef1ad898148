/*
 * Wraps one Level loaded from Levels/Level{n} and runs its ending. The first update on which the
 * level reports game over or a win records the time once, and a win also plays an end phrase. From
 * four seconds after that, each update eases the camera toward zoom 1, pins it left and calls
 * PlayEndFruit. The public gameWin and gameOver flags are copied from the level only once it
 * reports lvlWin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using LevelLib;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using System;
using GameStateManagement;

namespace ZALRATIA
{
    class LevelManager
    {
        LevelData leveld1;
        Level lvl1;

        ContentManager Content;
        public Boolean gameOver;
        public Boolean gameWin;
        public Boolean endFlag;
        double endOfTime;
        SoundEffect levelEnd;
        Camera2D camera;
        public LevelManager(ContentManager content, World world, SpriteBatch spriteBatch,int levelNo ,Camera2D cam)
        {
            Content = content;
            camera = cam;
            leveld1 = content.Load<LevelData>("Levels/Level" + levelNo);
            lvl1 = new Level(leveld1,content, world, spriteBatch,cam,levelNo);
            gameWin = false;
            endFlag = false;
            int currentLevel = levelNo;
            // Levels above 53 reuse the end-phrase sound 15 numbers lower; for example, level 58
            // plays sound 43.
            if (currentLevel > 53)
            {
                currentLevel = currentLevel - 15;
            }
            levelEnd = content.Load<SoundEffect>("AudioData/EndPhrases/" + currentLevel.ToString());
        }
        public void Update(GameTime gt)
        {
            // endFlag makes sure the time is recorded only once. Game over is checked first, so it
            // takes precedence if both flags appear on the same update.
            if (lvl1.gameOver && endFlag == false)
            {
                endOfTime = gt.TotalGameTime.TotalSeconds;
                endFlag = true;
            }
            else if(lvl1.gameWin && endFlag == false)
            {
                levelEnd.Play();
                endOfTime = gt.TotalGameTime.TotalSeconds;
                endFlag = true;
            }
            if (gt.TotalGameTime.TotalSeconds > endOfTime + 4 && endFlag == true)
            {
                // Lerp with 0.05 closes 5% of the remaining gap each update; for example, a zoom
                // of 2.0 becomes 1.95.
                camera.Zoom = MathHelper.Lerp(camera.Zoom, 1, 0.05f);
                camera.CameraState = CamState.OnLeft;
                lvl1.PlayEndFruit();
            }
            if (lvl1.lvlWin)
            {
                gameWin = lvl1.gameWin;
                gameOver = lvl1.gameOver;
            }
            lvl1.Update(gt);
        }
        public void Draw(GameTime gt)
        {
            lvl1.Draw(gt);
        }
        public void HandleInput(GameTime gameTime, InputState input, int playerIndex)
        {
            lvl1.HandleInput(gameTime, input, playerIndex);
        }
    }
}
