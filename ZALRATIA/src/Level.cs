using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using GameStateManagement;

namespace ZALRATIA
{
    /// <summary>
    /// One level built from its LevelData: the background from levelDetails ("main,sand,plants,
    /// grass,twoStarScore,threeStarScore"), the fruits, the blocks and the enemies.
    /// </summary>
    class Level
    {
        SpriteBatch spriteBatch;
        BGLayer background;
        FruitManager fruitManager;
        List<BreakableBlock> blocks;
        List<Enemy> enemies;
        bool endPlayed;

        /// <summary>
        /// Every enemy is dead.
        /// </summary>
        public bool gameWin;

        /// <summary>
        /// The last fruit has finished with an enemy still alive.
        /// </summary>
        public bool gameOver;

        /// <summary>
        /// The end of the level has settled: LevelManager may hand the result on.
        /// </summary>
        public bool lvlWin;

        public Level(LevelData levelData, ContentManager content, World world, SpriteBatch spriteBatch, Camera2D camera, int levelNo)
        {
            this.spriteBatch = spriteBatch;
            background = new BGLayer(levelData.levelDetails, content, spriteBatch, camera);
            fruitManager = new FruitManager(levelData.fruits, spriteBatch, content, world, camera);

            blocks = new List<BreakableBlock>();
            foreach (BlockDetails blockDetail in levelData.blockDetail)
            {
                blocks.Add(new BreakableBlock(blockDetail, content, world, spriteBatch, Vector2.One, Vector2.Zero));
            }
            enemies = new List<Enemy>();
            foreach (Enemies enemy in levelData.Enemies)
            {
                enemies.Add(new Enemy(enemy, content, world, spriteBatch, Vector2.One, Vector2.Zero));
            }

            string[] details = levelData.levelDetails.Split(',');
            ScoreManager.Instance().SetCP(new int[] {
                Convert.ToInt32(details[4], CultureInfo.InvariantCulture),
                Convert.ToInt32(details[5], CultureInfo.InvariantCulture) });
        }

        public void Update(GameTime gameTime)
        {
            foreach (BreakableBlock block in blocks)
            {
                block.Update(gameTime);
            }
            foreach (Enemy enemy in enemies)
            {
                enemy.Update(gameTime);
            }
            fruitManager.Update(gameTime);

            if (!gameWin && enemies.TrueForAll(enemy => enemy.currentState == EnemyState.Dead))
            {
                gameWin = true;
                fruitManager.monkeyWin = true;
            }
            gameOver = fruitManager.gameOver && !gameWin;
            lvlWin = endPlayed && fruitManager.fruitAnimEnd;
        }

        /// <summary>
        /// Called every frame once the end has come: after a win, the unused fruits bounce for
        /// their bonus.
        /// </summary>
        public void PlayEndFruit()
        {
            endPlayed = true;
            fruitManager.playEndAnim();
        }

        public void Draw(GameTime gameTime)
        {
            background.Draw(gameTime);
            foreach (BreakableBlock block in blocks)
            {
                block.Draw(gameTime);
            }
            foreach (Enemy enemy in enemies)
            {
                enemy.Draw(gameTime);
            }
            fruitManager.Draw(spriteBatch);
        }

        public void HandleInput(GameTime gameTime, InputState input, int playerIndex)
        {
            fruitManager.HandleInput(gameTime, input, playerIndex);
        }
    }
}
