/*
 * Drives the game's menus through the shared GameFixture and checks the results. Each test presses
 * keys and gamepad buttons, steps frames, then checks which screen is on top, which background or
 * song is active, or private fields read by reflection. All tests share one game, so several start
 * by opening the main menu or clearing saves. Full-version checks are scoped in a using block. The
 * tests cover the path from the start screen through chapter and level selection to gameplay, plus
 * exiting, credits, chapter unlocking, the level grid, trial purchase, saved progress and music.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;
using LevelLib;
using Xunit;

namespace ZALRATIA.Tests
{
    /// <summary>
    /// The menus, from the start screen to a level, and the saves that they show.
    /// </summary>
    [Collection("game")]
    public class MenuTests
    {
        /// <summary>
        /// xUnit hands the same fixture instance to every class in the "game" collection, so the
        /// game, its screen stack and its saves carry over from one test to the next.
        /// </summary>
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartScreenLeadsThroughTheMenusToATrialLevel()
        {
            // The game's first screens are a background under the start screen, and it adds
            // exactly one frame-rate counter component.
            Assert.IsType<BackgroundScreen>(game.FirstScreens[0]);
            Assert.IsType<StartScreen>(game.FirstScreens[1]);
            Assert.Single(game.Game.Components.OfType<FrameRateCounter>());

            game.OpenMainMenu();
            Assert.Equal("startmenu_background", game.Background);
            // Enter on the main menu's default entry opens chapter selection; the test steps 40
            // frames after each new screen before pressing on it.
            game.Press(Keys.Enter);
            Assert.IsType<ChapterSelection>(game.Top);
            game.Step(40);
            game.Press(Keys.Enter);
            Assert.IsType<LevelSelection>(game.Top);
            game.Step(40);
            // Chapter one in the trial offers seven level entries.
            Assert.Equal(7, game.EntriesOf(game.Top).Count);

            // Enter on the first level goes through a loading screen; once gameplay is up it is
            // the only screen on the stack and plays level 1.
            game.Press(Keys.Enter);
            Assert.IsType<LoadingScreen>(game.Top);
            game.StepUntil(() => game.Top is GameplayScreen, 5);
            Assert.Single(game.Screens.GetScreens());
            Assert.Equal(1, GameFixture.Field<int>(game.Top, "LevelNo"));
        }

        [Fact]
        public void LeavingAsksFirstAndOnlyYesClosesTheGame()
        {
            MainMenuScreen menu = game.OpenMainMenu();
            // The framework's private exit flag is read by reflection, so the test can see an exit
            // request without the game closing, and clears it at the end.
            FieldInfo exit = typeof(Game).GetField("_shouldExit", BindingFlags.Instance | BindingFlags.NonPublic);

            // Left then Enter picks the exit entry and opens a confirmation box; Escape dismisses
            // it, the menu comes back and the flag stays false.
            game.Press(Keys.Left);
            game.Press(Keys.Enter);
            Assert.IsType<MessageBoxScreen>(game.Top);
            game.Press(Keys.Escape);
            game.StepUntil(() => game.Top == menu, 2);
            game.Step(1);
            Assert.False((bool)exit.GetValue(game.Game));

            // Escape on the main menu opens the same confirmation; here Enter confirms and sets
            // the flag.
            game.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(game.Top);
            game.Press(Keys.Enter);
            Assert.True((bool)exit.GetValue(game.Game));
            // Reset so the shared game keeps running for the other tests.
            exit.SetValue(game.Game, false);
        }

        [Fact]
        public void CreditsRollAndFollowTheStickUntilBackRestoresTheMenu()
        {
            MainMenuScreen menu = game.OpenMainMenu();
            // Right then Enter opens the credits, which switch the background to the
            // level-selection image.
            game.Press(Keys.Right);
            game.Press(Keys.Enter);
            Credits credits = Assert.IsType<Credits>(game.Top);
            Assert.Equal("LevelSelectionBG", game.Background);

            // After 120 frames the credits have scrolled, leaving ypos below -30.
            game.Step(120);
            float rolled = GameFixture.Field<float>(credits, "ypos");
            Assert.True(rolled < -30);
            // Given one pad state with the stick at (0, 1), ypos ends exactly 2 above the rolled
            // value.
            game.Give(credits, GameFixture.Pad(new Vector2(0, 1)));
            Assert.Equal(rolled + 2, GameFixture.Field<float>(credits, "ypos"));

            // Escape leaves the credits and restores the start-menu background before the menu is
            // back on top.
            game.Press(Keys.Escape);
            Assert.Equal("startmenu_background", game.Background);
            game.StepUntil(() => game.Top == menu, 2);
        }

        [Fact]
        public void ChaptersShowTheirTotalsAndChapterTwoOpensAfterLevel21InTheFullVersionOnly()
        {
            // From cleared saves, 4000 on level 21 in the trial still leaves chapter two closed,
            // so Right and Enter stay on chapter selection.
            game.ClearSaves();
            game.Play(21, 4000);
            Assert.IsType<ChapterSelection>(OpenChapterTwo());

            // In the full version, 2000 on level 20 is not enough; only after level 21 is scored
            // does the chapter-two selection open.
            using (game.FullVersion())
            {
                game.Play(20, 2000);
                Assert.IsType<ChapterSelection>(OpenChapterTwo());
                game.Play(21, 4000);
                Assert.IsType<FunInDaSun>(OpenChapterTwo());

                // The chapter-one totals count only the full-version scores: 2000 + 4000 = 6000.
                // The trial's 4000 on level 21 is not included.
                ChapterSelection chapters = (ChapterSelection)game.Screens.GetScreens()[3];
                ScoreData totals = GameFixture.Field<ScoreData>(game.EntriesOf(chapters)[0], "score");
                Assert.Equal(new[] { 6000, 5 }, new[] { totals.totalScoreC1, totals.totalStarsC1 });
            }
        }

        /// <summary>
        /// Goes from the main menu to the second chapter entry, presses Enter and returns whatever
        /// is then on top: the chapter-two selection when it is open, chapter selection when it is
        /// locked.
        /// </summary>
        GameScreen OpenChapterTwo()
        {
            game.OpenMainMenu();
            game.Press(Keys.Enter);
            game.Step(40);
            game.Press(Keys.Right);
            game.Step(20);
            game.Press(Keys.Enter);
            return game.Top;
        }

        [Fact]
        public void LevelGridMovesByRowsAndColumnsAndBackReturnsToTheChapters()
        {
            using (game.FullVersion())
            {
                // Loads the chapter-one scores, then stacks both selection screens straight over a
                // background instead of walking through the menus.
                game.Scores(1);
                ChapterSelection chapters = new ChapterSelection();
                LevelSelection levels = new LevelSelection();
                game.Open(new BackgroundScreen("LevelSelectionBG"), chapters, levels);

                // Each press records the selected index. From 0, Down moves one row of 7 to 7,
                // Right to 8, and Up back to 1. Up again gives 20, Right from 20 gives 0, and Left
                // from 0 gives 20.
                int[] moves = new[] { Keys.Down, Keys.Right, Keys.Up, Keys.Up, Keys.Right, Keys.Left }.Select(key =>
                {
                    game.Press(key);
                    return levels.selectedEntry;
                }).ToArray();
                Assert.Equal(new[] { 7, 8, 1, 20, 0, 20 }, moves);

                // Escape closes the grid and brings chapter selection back on top.
                game.Press(Keys.Escape);
                game.StepUntil(() => game.Top == chapters, 2);
            }
        }

        [Fact]
        public void ChapterTwoPagesSlideAndOpenTheirLevelsInTheFullVersion()
        {
            using (game.FullVersion())
            {
                // Plays each of levels 22 to 42 at 5000 before the chapter-two selection is built.
                for (int level = 22; level <= 42; level++)
                {
                    game.Play(level, 5000);
                }
                game.Scores(1);
                FunInDaSun selection = new FunInDaSun();
                game.Open(new BackgroundScreen("LevelSelectionBG"), selection);
                List<MenuEntry> entries = game.EntriesOf(selection);
                FunInDaButton first = (FunInDaButton)entries[0], second = (FunInDaButton)entries[21];
                // Entries 0, 21 and 41 hold levels 22, 43 and 63, so page two starts at entry 21;
                // at first only page one is in view.
                Assert.Equal(new[] { 22, 43, 63 }, new[] { first.lvl, second.lvl, ((FunInDaButton)entries[41]).lvl });
                Assert.True(first.OnView && !second.OnView);

                // Twenty-one Right presses cross onto page two; after 60 frames it has slid in
                // with its first button between x = 140 and 160.
                for (int i = 0; i < 21; i++)
                {
                    game.Press(Keys.Right);
                }
                game.Step(60);
                Assert.True(second.OnView && !first.OnView);
                Assert.InRange(second.position.X, 140, 160);

                // One Left press slides page one back to the same place.
                game.Press(Keys.Left);
                game.Step(60);
                Assert.True(first.OnView);
                Assert.InRange(first.position.X, 140, 160);

                game.Press(Keys.Right);
                game.Step(60);
                Assert.True(second.OnView);
                // Enter on the first button of page two starts level 43.
                game.Press(Keys.Enter);
                game.StepUntil(() => game.Top is GameplayScreen, 5);
                Assert.Equal(43, GameFixture.Field<int>(game.Top, "LevelNo"));
            }
        }

        [Fact]
        public void TrialPurchaseOffersSignInAndBuysNothing()
        {
            // In the trial, releasing X on the main menu, chapter selection, level selection and
            // in a level leaves the same screen on top, and the game stays in trial mode.
            MainMenuScreen menu = game.OpenMainMenu();
            game.Release(Buttons.X);
            Assert.Same(menu, game.Top);

            game.Press(Keys.Enter);
            game.Step(40);
            GameScreen chapters = game.Top;
            game.Release(Buttons.X);
            Assert.Same(chapters, game.Top);

            game.Press(Keys.Enter);
            game.Step(40);
            GameScreen levels = game.Top;
            game.Release(Buttons.X);
            Assert.Same(levels, game.Top);

            GameplayScreen level = new GameplayScreen(2);
            game.Open(level);
            game.Release(Buttons.X);
            Assert.Same(level, game.Top);
            Assert.True(Guide.IsTrialMode);
        }

        [Fact]
        public void SavedProgressSurvivesARestartAndTheTrialKeepsItsOwn()
        {
            game.ClearSaves();
            // A trial save of 6666 and a full-version save of 1234 for level 6 are kept apart.
            game.Play(6, 6666);
            using (game.FullVersion())
            {
                game.Play(6, 1234);
            }

            // Clearing the cached storage device and result stands in for a restart, so the reads
            // below come back through Storage.
            typeof(Storage).GetField("storageDevice", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Storage.result = null;
            // The trial reads back its own 6666, and the full version reads back 1234.
            Assert.Equal(6666, game.Scores(6).GetHighscore());
            using (game.FullVersion())
            {
                Assert.Equal(1234, Storage.LoadData("LevelSaves").score[6]);
            }
        }

        [Fact]
        public void MenusAndLevelsPlayTheirMusicAndTheWavesGoOn()
        {
            game.OpenMainMenu();
            // The main menu plays Main_Menu; entering chapter selection switches to In-Game.
            Assert.Equal("Main_Menu", MediaPlayer.Queue.ActiveSong.Name);
            game.Press(Keys.Enter);
            Assert.Equal("In-Game", MediaPlayer.Queue.ActiveSong.Name);

            GameplayScreen level = new GameplayScreen(2);
            game.Open(level);
            // A level plays one of the Waves_ songs; after 1.5 seconds of real time a Waves_ track
            // is still playing.
            Song first = MediaPlayer.Queue.ActiveSong;
            Assert.StartsWith("Waves_", first.Name);
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.StartsWith("Waves_", MediaPlayer.Queue.ActiveSong.Name);

            GameplayScreen next = new GameplayScreen(3);
            game.Open(next);
            // Reads the private delegate behind MediaStateChanged. After a second level opens,
            // exactly one handler targets a GameplayScreen, and it is the new level, so the
            // earlier one no longer listens.
            Delegate handlers = (Delegate)typeof(MediaPlayer).GetField("MediaStateChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Same(next, handlers.GetInvocationList().Single(handler => handler.Target is GameplayScreen).Target);
        }
    }
}
