using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using GameStateManagement;
using LevelLib;
using Xunit;

namespace ZALRATIA.Tests
{
    [Collection("game")]
    public class JobTests
    {
        readonly GameFixture game;

        public JobTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartScreenLeadsThroughTheMenusToATrialLevel()
        {
            Assert.IsType<BackgroundScreen>(game.FirstScreens[0]);
            Assert.IsType<StartScreen>(game.FirstScreens[1]);

            game.Open(new BackgroundScreen("startmenu_background"), new StartScreen());
            game.Press(Keys.Enter);
            Assert.IsType<MainMenuScreen>(game.Top);
            game.Step(40);
            game.Press(Keys.Enter);
            Assert.IsType<ChapterSelection>(game.Top);
            game.Step(40);
            game.Press(Keys.Enter);
            Assert.IsType<LevelSelection>(game.Top);
            game.Step(40);
            Assert.Equal(7, GameFixture.Field<List<MenuEntry>>(game.Top, "menuEntries").Count);

            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top is GameplayScreen, 5);
            Assert.Single(game.Screens.GetScreens());
            Assert.Equal(1, GameFixture.Field<int>(game.Top, "LevelNo"));
        }

        [Fact]
        public void LevelIsBuiltFromItsData()
        {
            GameplayScreen screen = new GameplayScreen(1);
            game.Open(screen);
            Level level = LevelOf(screen);

            List<BreakableBlock> blocks = GameFixture.Field<List<BreakableBlock>>(level, "blocks");
            Assert.Equal(8, blocks.Count);
            Assert.Equal(new[] { BlockType.Wood, BlockType.Ice, BlockType.Stone, BlockType.UnBreakable, BlockType.Bonus },
                blocks.Select(b => b.BlockType).Distinct().OrderBy(t => t));
            Assert.All(blocks.Where(b => b.BlockType == BlockType.UnBreakable), b => Assert.Equal(BodyType.Static, b.Body.BodyType));
            Assert.Single(GameFixture.Field<List<Enemy>>(level, "enemies"));
            Assert.Equal(3, FruitsOf(level).fruitsList.Count);

            ScoreManager scores = ScoreManager.Instance();
            scores.AddScores(8001);
            Assert.Equal(2, scores.GetStars());
        }

        [Fact]
        public void IntroPanEndsInTheTutorialWhichWaitsForThePlayer()
        {
            GameplayScreen screen = new GameplayScreen(1);
            game.Open(screen);
            game.StepUntil(() => game.Top is HowToPlay, 6);
            game.Step(1);
            Assert.True(screen.Camera.Position.X <= -670);
            Assert.False(screen.IsActive);

            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top == screen, 2);
            game.Step(1);
            Assert.True(screen.IsActive);
        }

        [Fact]
        public void WonLevelSavesItsScoreAndOpensTheWinScreen()
        {
            GameplayScreen screen = StartLevel(2);
            Shoot(screen, 9);
            game.StepUntil(() => game.Top is GameWinScreen, 20);

            Assert.True(GameFixture.Field<bool>(game.Top, "GameWon"));
            int score = ScoreManager.Instance().GetScore();
            Assert.True(score > 20000, "the two unused fruits bring 10000 each");
            Assert.Equal(score, Storage.LoadData("LevelSaves").score[2]);
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "ZALRATIATrial", "LevelSaves")));

            game.Release(Buttons.B);
            game.StepUntil(() => game.Top is LevelSelection, 5);
        }

        [Fact]
        public void LostLevelOpensTheFailScreen()
        {
            GameplayScreen screen = StartLevel(2);
            FruitManager fruits = FruitsOf(LevelOf(screen));
            for (int i = 0; i < 3; i++)
            {
                game.StepUntil(() => fruits.fruitsList[i].FState == FruitState.Idle, 10);
                Shoot(screen, 180);
            }
            game.StepUntil(() => game.Top is GameWinScreen, 20);
            Assert.False(GameFixture.Field<bool>(game.Top, "GameWon"));
        }

        [Fact]
        public void ChapterTwoPagesSlideAndOpenTheirLevelsInTheFullVersion()
        {
            Guide.IsTrialMode = false;
            try
            {
                for (int level = 22; level <= 42; level++)
                {
                    game.Play(level, 5000);
                }
                ScoreManager.Instance(game.Screens, 1);
                FunInDaSun selection = new FunInDaSun();
                game.Open(new BackgroundScreen("LevelSelectionBG"), selection);
                List<MenuEntry> entries = GameFixture.Field<List<MenuEntry>>(selection, "menuEntries");
                FunInDaButton first = (FunInDaButton)entries[0], second = (FunInDaButton)entries[21];
                Assert.Equal(new[] { 22, 43, 63 }, new[] { first.lvl, second.lvl, ((FunInDaButton)entries[41]).lvl });
                Assert.True(first.OnView && !second.OnView);

                for (int i = 0; i < 21; i++)
                {
                    game.Press(Keys.Right);
                }
                game.Step(60);
                Assert.True(second.OnView && !first.OnView);
                Assert.InRange(second.position.X, 140, 160);

                game.Press(Keys.Left);
                game.Step(60);
                Assert.True(first.OnView);
                Assert.InRange(first.position.X, 140, 160);

                game.Press(Keys.Right);
                game.Step(60);
                Assert.True(second.OnView);
                game.Press(Keys.Enter);
                game.StepUntil(() => game.Top is GameplayScreen, 5);
                Assert.Equal(43, GameFixture.Field<int>(game.Top, "LevelNo"));
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        GameplayScreen StartLevel(int levelNo)
        {
            GameplayScreen screen = new GameplayScreen(levelNo);
            game.Open(screen);
            game.StepUntil(() => screen.Camera.CameraState == CamState.IdleLeft, 6);
            game.StepUntil(() => FruitsOf(LevelOf(screen)).fruitsList[0].FState == FruitState.Idle, 2);
            return screen;
        }

        /// <summary>
        /// A full pull of the stick, the fruit flying off at the given angle above the horizon.
        /// </summary>
        void Shoot(GameplayScreen screen, double degrees)
        {
            double angle = degrees * Math.PI / 180;
            InputState aim = new InputState();
            aim.CurrentGamePadStates[0] = GameFixture.Pad(new Vector2(-(float)Math.Cos(angle), -(float)Math.Sin(angle)));
            screen.HandleInput(game.Time, aim);
            InputState fire = new InputState();
            fire.CurrentGamePadStates[0] = GameFixture.Pad(Vector2.Zero, Buttons.A);
            screen.HandleInput(game.Time, fire);
            game.Step(1);
        }

        static Level LevelOf(GameplayScreen screen)
        {
            return GameFixture.Field<Level>(GameFixture.Field<LevelManager>(screen, "levelMan"), "lvl1");
        }

        static FruitManager FruitsOf(Level level)
        {
            return GameFixture.Field<FruitManager>(level, "fruitManager");
        }
    }
}
