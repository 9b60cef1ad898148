/*
 * Checks the game's rules through the shared fixture: how scores are saved and summed into chapter
 * totals, which level buttons unlock in the trial and the full version, star thresholds, block
 * damage by material, and the order in which the result screen moves through trial levels. Tests
 * play levels with set scores, then reload the LevelSaves data or rebuild the chapter-one grid to
 * read the outcome. Private fields such as health and LevelNo are read by reflection.
 */
using System;
using System.Collections.Generic;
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
    public class RulesTests
    {
        readonly GameFixture game;

        public RulesTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ScoresAreSavedOnlyWhenTheyBeatTheBestAndMoveTheChapterTotals()
        {
            game.ClearSaves();
            // From cleared saves, 3500 on level 22 is stored with 3 stars and adds 3500 and 3
            // stars to chapter two's totals only; chapter one's stars stay as they were.
            ScoreData before = game.Play(22, 3500);
            ScoreData first = Storage.LoadData("LevelSaves");
            Assert.Equal(new[] { 3500, 3 }, new[] { first.score[22], first.stars[22] });
            Assert.Equal(before.totalScoreC2 + 3500, first.totalScoreC2);
            Assert.Equal(before.totalStarsC2 + 3, first.totalStarsC2);
            Assert.Equal(before.totalStarsC1, first.totalStarsC1);

            // Level 21 counts toward chapter one.
            game.Play(21, 3500);
            Assert.Equal(first.totalStarsC1 + 3, Storage.LoadData("LevelSaves").totalStarsC1);

            // A lower 2000 leaves the saved best at 3500.
            game.Play(22, 2000);
            Assert.Equal(3500, Storage.LoadData("LevelSaves").score[22]);

            // A better 6000 raises the chapter total by only the difference, 6000 - 3500 = 2500,
            // and the star total does not change.
            game.Play(22, 2500 + 3500);
            ScoreData better = Storage.LoadData("LevelSaves");
            Assert.Equal(first.totalScoreC2 + 2500, better.totalScoreC2);
            Assert.Equal(first.totalStarsC2, better.totalStarsC2);
        }

        [Fact]
        public void FullVersionLocksEveryLevelAfterTheFirstOneWithoutStars()
        {
            using (game.FullVersion())
            {
                game.ClearSaves();
                // With levels 1 and 2 scored, only levels 1, 2 and 3 of the full version's 21
                // buttons unlock.
                game.Play(1, 5000);
                game.Play(2, 5000);

                List<LevelButton> buttons = LevelButtons().ToList();
                Assert.Equal(21, buttons.Count);
                Assert.Equal(new[] { 1, 2, 3 }, buttons.Where(b => b.unlocked).Select(b => b.lvl));
            }
        }

        [Fact]
        public void TrialButtonsPlayTheTrialLevelsOnceTheLevelBeforeHasStars()
        {
            game.ClearSaves();
            // From cleared saves only the button for lvl 1 is open; scoring level 3 also opens the
            // one for lvl 4.
            Assert.Equal(new[] { 1 }, LevelButtons().Where(b => b.unlocked).Select(b => b.lvl));
            game.Play(3, 5000);
            Assert.Equal(new[] { 1, 4 }, LevelButtons().Where(b => b.unlocked).Select(b => b.lvl));

            // Once the remaining trial levels are scored, all seven buttons unlock. Selecting each
            // button in turn loads levels 1, 2, 3, 14, 10, 22 and 58, read from the loading
            // screen's first screen to load.
            foreach (int levelNo in new[] { 1, 2, 14, 10, 22 })
            {
                game.Play(levelNo, 5000);
            }
            int[] played = Enumerable.Range(0, 7).Select(button =>
            {
                Assert.True(LevelButtons().All(b => b.unlocked));
                ((LevelSelection)game.Top).selectedEntry = button;
                game.Press(Keys.Enter);
                LoadingScreen loading = Assert.IsType<LoadingScreen>(game.Top);
                return GameFixture.Field<int>(GameFixture.Field<GameScreen[]>(loading, "screensToLoad")[0], "LevelNo");
            }).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 14, 10, 22, 58 }, played);
        }

        /// <summary>
        /// The chapter one grid as it opens now; it picks its own background.
        /// </summary>
        IEnumerable<LevelButton> LevelButtons()
        {
            // Rebuilt on every call, so the buttons reflect the saves at that moment.
            game.Scores(1);
            game.Open(new BackgroundScreen("LevelSelectionBG"), new LevelSelection());
            return game.EntriesOf(game.Top).Cast<LevelButton>();
        }

        [Fact]
        public void StarsNeedMoreThanEachThreshold()
        {
            // Points add up across calls, with thresholds at 1000 and 3000. A total of 1000 gives
            // 1 star and 1001 gives 2. A total of 3000 stays at 2, and 3001 gives 3, so each star
            // needs strictly more than its threshold.
            ScoreManager scores = game.Scores(1);
            scores.SetCP(new[] { 1000, 3000 });
            int[] stars = new[] { 1000, 1, 1999, 1 }.Select(points =>
            {
                scores.AddScores(points);
                return scores.GetStars();
            }).ToArray();
            Assert.Equal(new[] { 1, 2, 2, 3 }, stars);
        }

        [Fact]
        public void BlocksTakeDamageByMaterialAndPayTheirScoreWhenTheyBreak()
        {
            GameplayScreen screen = new GameplayScreen(1);
            game.Open(screen);
            List<BreakableBlock> blocks = GameFixture.Field<List<BreakableBlock>>(GameFixture.LevelOf(screen), "blocks");
            BreakableBlock wood = blocks.First(b => b.BlockType == BlockType.Wood);
            BreakableBlock ice = blocks.First(b => b.BlockType == BlockType.Ice);
            BreakableBlock stone = blocks.First(b => b.BlockType == BlockType.Stone);
            BreakableBlock pillar = blocks.First(b => b.BlockType == BlockType.UnBreakable);

            // At speed 3, ice, wood and stone each lose 9, while the unbreakable pillar loses
            // nothing; at speed 0.5 no damage is done.
            float[] losses = new[] { Hit(ice, wood, 3), Hit(wood, ice, 3), Hit(stone, wood, 3), Hit(pillar, stone, 3), Hit(ice, wood, 0.5f) };
            Assert.Equal(new float[] { 9, 9, 9, 0, 0 }, losses);

            ScoreManager scores = ScoreManager.Instance();
            int before = scores.GetScore();
            // A speed-3 hit from stone costs ice 48 and drops its health below zero. Its next
            // update breaks it and adds 20 plus the third comma-separated value of its details to
            // the score.
            Assert.Equal(48, Hit(ice, stone, 3));
            Assert.True(GameFixture.Field<float>(ice, "health") < 0);
            ice.Update(game.Time);
            Assert.Equal(20 + Convert.ToInt32(ice.blockDetail.details.Split(',')[2]), scores.GetScore() - before);
        }

        /// <summary>
        /// The block is hit by the other one, moving at the given speed; returns the health lost.
        /// </summary>
        static float Hit(BreakableBlock block, BreakableBlock by, float speed)
        {
            // Zeroes the block's own motion and sets the striker moving along x. It then calls the
            // collision handler directly with fixtures built from each body's first fixture, so no
            // physics step runs.
            float health = GameFixture.Field<float>(block, "health");
            block.Body.ResetDynamics();
            by.Body.LinearVelocity = new Vector2(speed, 0);
            block.CollisionHandler(new Fixture(block.Body.Inner.FixtureList[0]), new Fixture(by.Body.Inner.FixtureList[0]), null);
            return health - GameFixture.Field<float>(block, "health");
        }

        [Fact]
        public void ResultScreenGoesOnInTheTrialOrder()
        {
            // Winning each trial level and releasing Y on the result screen starts the next trial
            // level: 2 to 3, 3 to 14, 14 to 10, 10 to 22 and 22 to 58.
            int[] next = new[] { 2, 3, 14, 10, 22 }.Select(levelNo =>
            {
                game.Open(game.WinScreen(levelNo));
                game.Release(Buttons.Y);
                game.StepUntil(() => game.Top is GameplayScreen, 5);
                return GameFixture.Field<int>(game.Top, "LevelNo");
            }).ToArray();
            Assert.Equal(new[] { 3, 14, 10, 22, 58 }, next);

            // After 58, the last level in that order, Y returns to level selection instead.
            game.Open(game.WinScreen(58));
            game.Release(Buttons.Y);
            game.StepUntil(() => game.Top is LevelSelection, 5);
        }
    }
}
