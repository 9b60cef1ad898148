/*
 * Plays levels of the game from start to finish through the shared GameFixture. Each test opens a
 * GameplayScreen or a result screen, steps frames of 1/60 s, and hands keyboard or pad states
 * straight to a screen. It then reads private fields by reflection to check blocks, fruits,
 * enemies, the camera, scores and saves. All tests share one game and one saves folder, so each
 * test opens its own screens with Open or StartLevel, which first remove whatever the last test
 * left on the stack. Score checks take the difference from a value read before the action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using GameStateManagement;
using LevelLib;
using Xunit;
using PolygonShape = nkast.Aether.Physics2D.Collision.Shapes.PolygonShape;

namespace ZALRATIA.Tests
{
    /// <summary>
    /// A level, from its loading to its result screens.
    /// </summary>
    [Collection("game")]
    public class LevelTests
    {
        /// <summary>
        /// The one fixture of the "game" collection, handed to every test class in it; its game,
        /// screen stack and saves outlive each test.
        /// </summary>
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Level 1's data is expected to give eight blocks of five types, with the unbreakable ones
        /// static, one enemy and three fruits.
        /// </summary>
        [Fact]
        public void LevelIsBuiltFromItsData()
        {
            GameplayScreen screen = new GameplayScreen(1);
            game.Open(screen);
            Level level = GameFixture.LevelOf(screen);

            List<BreakableBlock> blocks = GameFixture.Field<List<BreakableBlock>>(level, "blocks");
            Assert.Equal(8, blocks.Count);
            // Distinct then OrderBy sorts the types by their enum values, so the expected array
            // follows the declaration order of BlockType; reordering that enum breaks this line.
            Assert.Equal(new[] { BlockType.Wood, BlockType.Ice, BlockType.Stone, BlockType.UnBreakable, BlockType.Bonus },
                blocks.Select(b => b.BlockType).Distinct().OrderBy(t => t));
            Assert.All(blocks.Where(b => b.BlockType == BlockType.UnBreakable), b => Assert.Equal(BodyType.Static, b.Body.BodyType));
            Assert.Single(GameFixture.Field<List<Enemy>>(level, "enemies"));

            // Builds a second block from the first wood plank's details with "rect" changed to
            // "traced", so that the outline traced from the texture is checked against the
            // rectangle: their widths must agree within 0.02 in body units.
            BreakableBlock plank = blocks.First(b => b.blockDetail.details.StartsWith("woodPlank"));
            BlockDetails outline = plank.blockDetail;
            outline.details = outline.details.Replace("rect", "traced");
            BreakableBlock traced = new BreakableBlock(outline, screen.content, screen.world, game.Screens.SpriteBatch, Vector2.One, Vector2.Zero);
            Assert.Equal(Width(plank), Width(traced), 0.02f);
            Assert.Equal(3, GameFixture.FruitsOf(screen).fruitsList.Count);

            // 8001 points added to the score manager are expected to rate two stars.
            ScoreManager scores = ScoreManager.Instance();
            scores.AddScores(8001);
            Assert.Equal(2, scores.GetStars());
        }

        /// <summary>
        /// Spans the x of every vertex of every fixture. The vertices are local to the body, so its
        /// position and angle don't change the width. Each fixture must be a PolygonShape, or the
        /// cast throws.
        /// </summary>
        static float Width(BreakableBlock block)
        {
            float[] xs = block.Body.Inner.FixtureList.SelectMany(f => ((PolygonShape)f.Shape).Vertices).Select(v => v.X).ToArray();
            return xs.Max() - xs.Min();
        }

        [Fact]
        public void IntroPanEndsInTheTutorialWhichWaitsForThePlayer()
        {
            GameplayScreen screen = new GameplayScreen(1);
            game.Open(screen);
            game.StepUntil(() => game.Top is HowToPlay, 6);
            // IsActive reads the focus flag that the screen's own Update stored, so one more frame
            // is needed before that flag reflects the tutorial on top.
            game.Step(1);
            // By the time the tutorial shows, the pan is expected to have reached x ≤ -670 in
            // display units.
            Assert.True(screen.Camera.Position.X <= -670);
            Assert.False(screen.IsActive);

            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top == screen, 2);
            // Again one frame, so that the screen's stored focus flag clears once the tutorial is
            // gone.
            game.Step(1);
            Assert.True(screen.IsActive);
        }

        [Fact]
        public void EachNewFruitHasItsTutorialWhenTheStickCutsTheIntroShort()
        {
            // Paired in order with the expected array below: level 2 gives no tutorial, while 3,
            // 10, 22 and 38 give bananaxbox, grapexbox, pineapplexbox and mangoxbox.
            string[] tutorials = new[] { 2, 3, 10, 22, 38 }.Select(levelNo =>
            {
                GameplayScreen screen = new GameplayScreen(levelNo);
                game.Open(screen);
                // Open has already stepped 40 frames into the intro. One frame with the left stick
                // half right is expected to end the pan at once, in IdleRight.
                game.Give(screen, GameFixture.Pad(new Vector2(0.5f, 0)));
                Assert.Equal(CamState.IdleRight, screen.Camera.CameraState);
                HowToPlay tutorial = game.Top as HowToPlay;
                return tutorial == null ? null : GameFixture.Field<string>(tutorial, "imageName");
            }).ToArray();
            Assert.Equal(new[] { null, "bananaxbox", "grapexbox", "pineapplexbox", "mangoxbox" }, tutorials);
        }

        [Fact]
        public void KeyboardPullsAndLaunchesAndTheCameraFollowsTheTrail()
        {
            GameplayScreen screen = game.StartLevel(2);
            FruitManager fruits = GameFixture.FruitsOf(screen);
            Fruit fruit = fruits.GetFruit();
            Vector2 rest = fruit.body.Position;
            // Ten one-frame holds of Left and Down. Body Y grows downward, so a pull back and down
            // means a smaller X and a larger Y.
            for (int i = 0; i < 10; i++)
            {
                game.Hold(screen, Keys.Left, Keys.Down);
            }
            Assert.True(fruit.body.Position.X < rest.X && fruit.body.Position.Y > rest.Y, "pulled back and down");

            // X releases the sling: the fruit turns Normal and its body Dynamic.
            game.Hold(screen, Keys.X);
            Assert.Equal(FruitState.Normal, fruit.FState);
            Assert.Equal(BodyType.Dynamic, fruit.body.BodyType);
            game.Step(12);
            float near = screen.Camera.Position.X;
            // After 12 frames, the camera's x is expected to equal the fruit's x in display units,
            // rounded to one decimal place.
            Assert.Equal(ConvertUnits.ToDisplayUnits(fruit.body.Position.X), near, 1);
            game.Step(8);
            Assert.True(fruit.body.LinearVelocity.X > 0 && fruit.body.Position.Y < rest.Y, "flying up and right");
            Assert.Equal(ConvertUnits.ToDisplayUnits(fruit.body.Position.X), screen.Camera.Position.X, 1);
            // Eight frames later the camera still tracks the fruit, having moved more than 200
            // display units right, and the trail must hold more than four dots.
            Assert.True(screen.Camera.Position.X > near + 200);
            Assert.True(GameFixture.Field<List<Vector2>>(fruits, "DotPosition").Count > 4, "the trail");
        }

        [Fact]
        public void SecondPressGivesEachFruitItsMove()
        {
            // Launch starts each level afresh, so each fruit here is the first of its own level
            // (3, 10 and 38). Tap then gives a neutral frame followed by a new A press.
            Fruit banana = Launch(3);
            game.Tap(Screen, Buttons.A);
            Assert.Equal(FruitState.Extra1, banana.FState);
            Assert.InRange(banana.body.LinearVelocity.Length(), 65, 71);

            Fruit grapes = Launch(10);
            game.Tap(Screen, Buttons.A);
            // The grape body becomes dynamic and falls below the fruit, and within 5 s the grapes
            // are expected to reach Extra2.
            Assert.Equal(BodyType.Dynamic, grapes.grape.BodyType);
            Assert.True(grapes.grape.Position.Y > grapes.body.Position.Y, "the grape drops below");
            game.StepUntil(() => grapes.FState == FruitState.Extra2, 5);

            Fruit watermelon = Launch(38);
            game.Tap(Screen, Buttons.A);
            Assert.Equal(FruitState.Extra1, watermelon.FState);
            Assert.All(new[] { watermelon.part1, watermelon.part2, watermelon.part3 }, part => Assert.Equal(BodyType.Dynamic, part.BodyType));
        }

        /// <summary>
        /// The top screen as a GameplayScreen; the cast throws if another screen, such as a
        /// tutorial or the pause menu, is on top.
        /// </summary>
        GameplayScreen Screen
        {
            get { return (GameplayScreen)game.Top; }
        }

        /// <summary>
        /// Starts the level and shoots its first fruit at 9° with a full pull. It then lets 10
        /// frames pass so the fruit is in flight (Normal) before returning it.
        /// </summary>
        Fruit Launch(int levelNo)
        {
            GameplayScreen screen = game.StartLevel(levelNo);
            Fruit fruit = GameFixture.FruitsOf(screen).GetFruit();
            game.Shoot(screen, 9);
            game.Step(10);
            Assert.Equal(FruitState.Normal, fruit.FState);
            return fruit;
        }

        [Fact]
        public void PineappleBlastKillsTheEnemyNearItForItsScore()
        {
            Fruit pineapple = Launch(22);
            Enemy enemy = GameFixture.EnemiesOf(Screen)[0];
            ScoreManager scores = ScoreManager.Instance();
            int before = scores.GetScore();

            // This is Tap split in two, so that the pineapple can be placed between the neutral
            // frame and the A press.
            game.Give(Screen, GameFixture.Pad(Vector2.Zero));
            // Half the width of the enemy's first texture, in simulation units. The pineapple is
            // set 0.6 beyond the enemy's left edge, level with its centre.
            float halfWidth = ConvertUnits.ToSimUnits(GameFixture.Field<List<Texture2D>>(enemy, "texture")[0].Width) / 2;
            pineapple.SetPosition(enemy.Body.Position - new Vector2(halfWidth + 0.6f, 0));
            game.Give(Screen, GameFixture.Pad(Vector2.Zero, Buttons.A));
            // The enemy's body is expected to be marked "Dead" in the frame of the blast, with its
            // state following within a second and bringing at least 5000 points.
            Assert.Equal("Dead", enemy.Body.UserData);
            game.StepUntil(() => enemy.currentState == EnemyState.Dead, 1);
            Assert.True(scores.GetScore() - before >= 5000);
            Assert.True(scores.GetDead() >= 1);
        }

        [Fact]
        public void EnemyPastTheRightHandLimitDiesForItsScore()
        {
            GameplayScreen screen = new GameplayScreen(2);
            game.Open(screen);
            Enemy enemy = GameFixture.EnemiesOf(screen)[0];
            ScoreManager scores = ScoreManager.Instance();
            int before = scores.GetScore();

            // Converting 900 display units to simulation units puts the enemy past the right-hand
            // limit. The kill is expected to add exactly 5000.
            enemy.Body.Position = new Vector2(ConvertUnits.ToSimUnits(900), enemy.Body.Position.Y);
            game.StepUntil(() => enemy.currentState == EnemyState.Dead, 2);
            Assert.Equal(5000, scores.GetScore() - before);
        }

        [Fact]
        public void BSkipsToTheNextFruitOnlyOnceTheFruitIsOff()
        {
            GameplayScreen screen = game.StartLevel(2);
            FruitManager fruits = GameFixture.FruitsOf(screen);
            // B before the shot leaves the first fruit in the sling. Five frames after a shot, B
            // moves on to the second fruit, which is then given up to 2 s to settle Idle.
            game.Tap(screen, Buttons.B);
            Assert.Same(fruits.fruitsList[0], fruits.GetFruit());

            game.Shoot(screen, 9);
            game.Step(5);
            game.Tap(screen, Buttons.B);
            Assert.Same(fruits.fruitsList[1], fruits.GetFruit());
            game.StepUntil(() => fruits.GetFruit().FState == FruitState.Idle, 2);
        }

        [Fact]
        public void ScoreShowsTheHighScoreAndTheQuickShotBadgeForTheFirstThreePlays()
        {
            // Saves 55555 for level 5 through a fresh score manager, so the level's high score is
            // read back from the saves.
            game.Play(5, 55555);
            Storage.plays = 2;
            GameplayScreen screen = game.StartLevel(5);
            ScoreManager scores = ScoreManager.Instance();
            Assert.Equal(55555, scores.GetHighscore());

            FruitManager fruits = GameFixture.FruitsOf(screen);
            // At 180° the stick is (-cos 180°, -sin 180°) = (1, about 0): pushed right, the
            // reverse of a 0° shot.
            game.Shoot(screen, 180);
            game.Tap(screen, Buttons.A);
            Assert.True(scores.quick, "the third play");
            // Runs for i = 1 and 2. Each time, B skips to the next fruit, which is shot once Idle,
            // so the last A press acts on the third fruit.
            for (int i = 1; i < 3; i++)
            {
                game.Tap(screen, Buttons.B);
                game.StepUntil(() => fruits.GetFruit().FState == FruitState.Idle, 2);
                game.Shoot(screen, 180);
            }
            game.Tap(screen, Buttons.A);
            Assert.Equal(FruitState.Extra1, fruits.GetFruit().FState);
            Assert.False(scores.quick, "the fifth play");
        }

        [Fact]
        public void WonLevelSavesItsScoreAndOpensTheWinScreen()
        {
            GameplayScreen screen = game.StartLevel(2);
            game.Shoot(screen, 9);
            // Allows at most 20 s of game time for the shot at 9° to win level 2.
            game.StepUntil(() => game.Top is GameWinScreen, 20);

            Assert.True(GameFixture.Field<bool>(game.Top, "GameWon"));
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.True(GameFixture.FruitsOf(screen).monkeyWin);
            int score = ScoreManager.Instance().GetScore();
            Assert.True(score > 20000, "the two unused fruits bring 10000 each");
            Assert.Equal(score, Storage.LoadData("LevelSaves").score[2]);
            // The saves go to the trial container, because Guide.IsTrialMode stays true outside
            // FullVersion.
            Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "ZALRATIATrial", "LevelSaves")));

            // B released (down last frame, up now) is expected to lead to level selection.
            game.Release(Buttons.B);
            game.StepUntil(() => game.Top is LevelSelection, 5);
        }

        [Fact]
        public void LostLevelOpensTheFailScreenWhereStartReplays()
        {
            GameplayScreen screen = game.StartLevel(2);
            FruitManager fruits = GameFixture.FruitsOf(screen);
            // Each of the three fruits is shot at 180° once it sits Idle. The lambda captures i,
            // but StepUntil runs it before i changes, so it reads the current fruit.
            for (int i = 0; i < 3; i++)
            {
                game.StepUntil(() => fruits.fruitsList[i].FState == FruitState.Idle, 10);
                game.Shoot(screen, 180);
            }
            game.StepUntil(() => game.Top is GameWinScreen, 20);
            // A lost level uses the same GameWinScreen, with GameWon false.
            Assert.False(GameFixture.Field<bool>(game.Top, "GameWon"));
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            game.Release(Buttons.Start);
            game.StepUntil(() => game.Top is GameplayScreen && game.Top != screen, 5);
            // Start replays the level: a new GameplayScreen for level 2 replaces the old one.
            Assert.Equal(2, GameFixture.Field<int>(game.Top, "LevelNo"));
        }

        [Fact]
        public void PauseResumesRestartsAndQuitsAfterConfirming()
        {
            GameplayScreen screen = new GameplayScreen(2);
            game.Open(screen);
            // Escape opens the pause menu, and a second Escape closes it, disposing the texture in
            // its bg field.
            game.Press(Keys.Escape);
            PauseMenuScreen pause = Assert.IsType<PauseMenuScreen>(game.Top);
            game.Press(Keys.Escape);
            game.StepUntil(() => game.Top == screen, 2);
            Assert.True(GameFixture.Field<Texture2D>(pause, "bg").IsDisposed);
            game.Step(40);

            // A pad marked as connected before, whose current state is the default, with
            // IsConnected false: an unplugged pad, which is expected to open the pause menu.
            InputState unplugged = new InputState();
            unplugged.GamePadWasConnected[0] = true;
            screen.HandleInput(game.Time, unplugged);
            Assert.IsType<PauseMenuScreen>(game.Top);
            game.Step(30);
            // Down then Enter picks the second pause entry, which is expected to restart the level
            // with a new GameplayScreen.
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top is GameplayScreen && game.Top != screen, 5);

            game.Step(40);
            game.Press(Keys.Escape);
            game.Step(30);
            // Two Downs reach the third entry, which asks for confirmation in a MessageBoxScreen.
            // Enter there quits to level selection, with the menus stacked below it.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.IsType<MessageBoxScreen>(game.Top);
            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top is LevelSelection, 5);
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen), typeof(ChapterSelection), typeof(LevelSelection) },
                game.Screens.GetScreens().Select(s => s.GetType()));
        }

        [Fact]
        public void RightStickPansAndTriggersZoom()
        {
            GameplayScreen screen = game.StartLevel(2);
            Camera2D camera = screen.Camera;
            float left = camera.Position.X;
            // One frame of full right stick, followed by 60 frames, is expected to pan the camera
            // more than 500 display units right; full left brings it back the same way.
            game.Give(screen, Sticks(new Vector2(1, 0), 0, 0));
            game.Step(60);
            float right = camera.Position.X;
            Assert.True(right > left + 500);
            game.Give(screen, Sticks(new Vector2(-1, 0), 0, 0));
            game.Step(60);
            Assert.True(camera.Position.X < right - 500);

            // Ten frames of full left trigger give a zoom of 0.9. One frame of half right trigger
            // adds 0.005, giving 0.905 (both to three decimals), and the camera stays OnLeft.
            for (int i = 0; i < 10; i++)
            {
                game.Give(screen, Sticks(Vector2.Zero, 1, 0));
            }
            Assert.Equal(0.9f, camera.Zoom, 3);
            game.Give(screen, Sticks(Vector2.Zero, 0, 0.5f));
            Assert.Equal(0.905f, camera.Zoom, 3);
            Assert.Equal(CamState.OnLeft, camera.CameraState);
        }

        /// <summary>
        /// A pad state with only the right stick and the triggers set.
        /// </summary>
        static GamePadState Sticks(Vector2 right, float leftTrigger, float rightTrigger)
        {
            return new GamePadState(new GamePadThumbSticks(Vector2.Zero, right), new GamePadTriggers(leftTrigger, rightTrigger),
                new GamePadButtons(), new GamePadDPad());
        }

        [Fact]
        public void WinningLevel21OpensTheChapterWonScreenInTheFullVersion()
        {
            // FullVersion turns trial mode off, and the using block turns it back on even if an
            // assert throws.
            using (game.FullVersion())
            {
                GameplayScreen screen = game.StartLevel(21);
                // Marking every enemy's body "Dead" kills them all, as the pineapple test shows
                // this mark goes with a killed enemy.
                foreach (Enemy enemy in GameFixture.EnemiesOf(screen))
                {
                    enemy.Body.UserData = "Dead";
                }
                game.StepUntil(() => game.Top is ChapterWin, 20);
                // The chapter screen opens over the level's GameWinScreen, at index 1.
                Assert.IsType<GameWinScreen>(game.Screens.GetScreens()[1]);

                // Y released is expected to go on to level 22.
                game.Release(Buttons.Y);
                game.StepUntil(() => game.Top is GameplayScreen, 5);
                Assert.Equal(22, GameFixture.Field<int>(game.Top, "LevelNo"));
            }
        }

        [Fact]
        public void FinalScreenAfterLevel63LeadsBackToTheMainMenu()
        {
            using (game.FullVersion())
            {
                // WinScreen builds level 63's result screen without playing the level; Y released
                // leads at once to the FinalScreen.
                game.Open(game.WinScreen(63));
                game.Release(Buttons.Y);
                FinalScreen final = Assert.IsType<FinalScreen>(game.Top);
                // X is down in this frame and the last, a held button rather than a new press. It
                // is expected to lead back to the main menu over its own background.
                game.Give(final, GameFixture.Pad(Vector2.Zero, Buttons.X), GameFixture.Pad(Vector2.Zero, Buttons.X));
                game.StepUntil(() => game.Top is MainMenuScreen, 5);
                Assert.Equal("startmenu_background", game.Background);
            }
        }

        [Fact]
        public void CheatSequenceShowsItsPicture()
        {
            GameplayScreen screen = new GameplayScreen(2);
            game.Open(screen);
            // Five d-pad buttons are given as releases (down last frame, up now).
            foreach (Buttons released in new[] { Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadLeft })
            {
                game.Give(screen, GameFixture.Pad(Vector2.Zero), GameFixture.Pad(Vector2.Zero, released));
            }
            // Then seven buttons are held in both frames. The expected count of 12 equals the 5 +
            // 7 inputs given.
            foreach (Buttons held in new[] { Buttons.DPadRight, Buttons.DPadLeft, Buttons.DPadRight, Buttons.A, Buttons.B, Buttons.A, Buttons.B })
            {
                game.Give(screen, GameFixture.Pad(Vector2.Zero, held), GameFixture.Pad(Vector2.Zero, held));
            }
            Assert.Equal(12, GameFixture.Field<int>(screen, "cheat"));
        }
    }
}
