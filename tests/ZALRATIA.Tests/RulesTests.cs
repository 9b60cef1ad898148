using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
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
            ScoreData before = game.Play(23, 3500);
            ScoreData first = Storage.LoadData("LevelSaves");
            Assert.Equal(new[] { 3500, 3 }, new[] { first.score[23], first.stars[23] });
            Assert.Equal(before.totalScoreC2 + 3500, first.totalScoreC2);
            Assert.Equal(before.totalStarsC2 + 3, first.totalStarsC2);

            game.Play(23, 2000);
            Assert.Equal(3500, Storage.LoadData("LevelSaves").score[23]);

            game.Play(23, 2500 + 3500);
            ScoreData better = Storage.LoadData("LevelSaves");
            Assert.Equal(first.totalScoreC2 + 2500, better.totalScoreC2);
            Assert.Equal(first.totalStarsC2, better.totalStarsC2);
        }

        [Fact]
        public void FullVersionLocksEveryLevelAfterTheFirstOneWithoutStars()
        {
            Guide.IsTrialMode = false;
            try
            {
                game.Play(1, 5000);
                game.Play(2, 5000);
                ScoreManager.Instance(game.Screens, 1);
                LevelSelection selection = new LevelSelection();
                game.Open(new BackgroundScreen("LevelSelectionBG"), selection);

                List<MenuEntry> entries = GameFixture.Field<List<MenuEntry>>(selection, "menuEntries");
                Assert.Equal(21, entries.Count);
                Assert.Equal(new[] { 1, 2, 3 }, entries.Cast<LevelButton>().Where(b => b.unlocked).Select(b => b.lvl));
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void TrialButtonsPlayTheTrialLevelsOnceTheLevelBeforeHasStars()
        {
            game.Play(3, 5000);
            ScoreManager.Instance(game.Screens, 1);
            LevelSelection selection = new LevelSelection();
            game.Open(new BackgroundScreen("LevelSelectionTrialBG"), selection);
            List<MenuEntry> entries = GameFixture.Field<List<MenuEntry>>(selection, "menuEntries");
            Assert.True(((LevelButton)entries[3]).unlocked);

            selection.selectedEntry = 3;
            game.Press(Keys.Enter);
            game.StepUntil(() => game.Top is GameplayScreen, 5);
            Assert.Equal(14, GameFixture.Field<int>(game.Top, "LevelNo"));
        }
    }
}
