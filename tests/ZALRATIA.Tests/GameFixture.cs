using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using LevelLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALRATIA.Tests
{
    /// <summary>
    /// One game for every test (a process holds one window), with its saves in a folder of its
    /// own. Tests step it with a fixed 1/60 s frame and hand input straight to the top screen.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        static readonly TimeSpan frame = TimeSpan.FromSeconds(1.0 / 60);
        TimeSpan total;

        internal readonly Game1 Game;
        internal readonly ScreenManager Screens;
        internal readonly GameScreen[] FirstScreens;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "zalratia-tests-" + Guid.NewGuid()));
            Game = new Game1();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            FirstScreens = Screens.GetScreens();
        }

        internal GameTime Time
        {
            get { return new GameTime(total, frame); }
        }

        internal GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        internal void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                total += frame;
                Screens.Update(Time);
                Screens.Draw(Time);
            }
        }

        /// <summary>
        /// Steps until the condition holds, failing after the given seconds of game time.
        /// </summary>
        internal void StepUntil(Func<bool> condition, double seconds)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < seconds * 60, "not reached within " + seconds + " s");
                Step(1);
            }
        }

        /// <summary>
        /// Replaces every screen by the given ones, as a fresh start does.
        /// </summary>
        internal void Open(params GameScreen[] screens)
        {
            foreach (GameScreen screen in Screens.GetScreens())
            {
                Screens.RemoveScreen(screen);
            }
            foreach (GameScreen screen in screens)
            {
                Screens.AddScreen(screen, PlayerIndex.One);
            }
            Step(40);
        }

        internal void Press(Keys key)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            Top.HandleInput(Time, input);
            Step(1);
        }

        /// <summary>
        /// A pad button that was down last frame and is up now, as the result screens read it.
        /// </summary>
        internal void Release(Buttons button)
        {
            InputState input = new InputState();
            input.LastGamePadStates[0] = Pad(Vector2.Zero, button);
            Top.HandleInput(Time, input);
            Step(1);
        }

        internal static GamePadState Pad(Vector2 leftStick, params Buttons[] buttons)
        {
            return new GamePadState(new GamePadThumbSticks(leftStick, Vector2.Zero), new GamePadTriggers(),
                new GamePadButtons(buttons.Aggregate((Buttons)0, (all, b) => all | b)), new GamePadDPad());
        }

        internal static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Ends a run of the level with the score, thresholds 1000 and 3000, as a won level saves
        /// it; returns the saves from before.
        /// </summary>
        internal ScoreData Play(int levelNo, int score)
        {
            ScoreManager scores = ScoreManager.Instance(Screens, levelNo);
            scores.Update();
            scores.Update();
            ScoreData before = Storage.LoadData("LevelSaves");
            scores.SetCP(new[] { 1000, 3000 });
            scores.AddScores(score);
            scores.SaveScores();
            return before;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
