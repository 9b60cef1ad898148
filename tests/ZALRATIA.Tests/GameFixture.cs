using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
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
            Hold(Top, key);
        }

        /// <summary>
        /// A pad button that was down last frame and is up now, as the result screens read it.
        /// </summary>
        internal void Release(Buttons button)
        {
            Give(Top, new GamePadState(), Pad(Vector2.Zero, button));
        }

        /// <summary>
        /// Hands the pad states of this frame and the last to the screen, then steps a frame.
        /// </summary>
        internal void Give(GameScreen screen, GamePadState current, GamePadState last = new GamePadState())
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = current;
            input.LastGamePadStates[0] = last;
            screen.HandleInput(Time, input);
            Step(1);
        }

        /// <summary>
        /// Keys held down for one frame, on the keyboard itself too, since the sling reads it.
        /// </summary>
        internal void Hold(GameScreen screen, params Keys[] keys)
        {
            List<Keys> down = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            down.AddRange(keys);
            try
            {
                InputState input = new InputState();
                input.CurrentKeyboardStates[0] = new KeyboardState(keys);
                screen.HandleInput(Time, input);
            }
            finally
            {
                down.Clear();
            }
            Step(1);
        }

        internal static GamePadState Pad(Vector2 leftStick, params Buttons[] buttons)
        {
            return new GamePadState(new GamePadThumbSticks(leftStick, Vector2.Zero), new GamePadTriggers(),
                new GamePadButtons(buttons.Aggregate((Buttons)0, (all, b) => all | b)), new GamePadDPad());
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)FieldOf(owner, name).GetValue(owner);
        }

        static FieldInfo FieldOf(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Ends a run of the level with the score, thresholds 1000 and 3000, as a won level saves
        /// it; returns the saves from before.
        /// </summary>
        internal ScoreData Play(int levelNo, int score)
        {
            ScoreManager scores = Scores(levelNo);
            ScoreData before = Storage.LoadData("LevelSaves");
            scores.SetCP(new[] { 1000, 3000 });
            scores.AddScores(score);
            scores.SaveScores();
            return before;
        }

        /// <summary>
        /// A new score manager for the level, which has read the saves as the menus' one does.
        /// </summary>
        internal ScoreManager Scores(int levelNo)
        {
            ScoreManager scores = ScoreManager.Instance(Screens, levelNo);
            for (int i = 0; i < 3; i++)
            {
                scores.Update();
            }
            return scores;
        }

        /// <summary>
        /// Deletes the saves of the trial and of the full version.
        /// </summary>
        internal void ClearSaves()
        {
            foreach (string container in new[] { "ZALRATIA", "ZALRATIATrial" })
            {
                string folder = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), container);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The full version until disposed.
        /// </summary>
        internal IDisposable FullVersion()
        {
            Guide.IsTrialMode = false;
            return new TrialAgain();
        }

        sealed class TrialAgain : IDisposable
        {
            public void Dispose()
            {
                Guide.IsTrialMode = true;
            }
        }

        internal MainMenuScreen OpenMainMenu()
        {
            Open(new BackgroundScreen("startmenu_background"), new StartScreen());
            Press(Keys.Enter);
            Step(40);
            return (MainMenuScreen)Top;
        }

        /// <summary>
        /// The result screen of a won level, as GameplayScreen opens it.
        /// </summary>
        internal GameWinScreen WinScreen(int levelNo)
        {
            Scores(levelNo);
            Texture2D cleared = Game.Content.Load<Texture2D>("UI/level_cleared");
            return new GameWinScreen(" ", new Sprite(cleared), new GameplayScreen(levelNo), levelNo, true, null);
        }

        internal List<MenuEntry> EntriesOf(GameScreen menu)
        {
            return Field<List<MenuEntry>>(menu, "menuEntries");
        }

        internal string Background
        {
            get { return Field<string>(Screens.GetScreens()[0], "bg"); }
        }

        /// <summary>
        /// Opens the level and waits for the intro pan and the first fruit in the sling.
        /// </summary>
        internal GameplayScreen StartLevel(int levelNo)
        {
            GameplayScreen screen = new GameplayScreen(levelNo);
            Open(screen);
            StepUntil(() => screen.Camera.CameraState == CamState.IdleLeft, 6);
            if (Top is HowToPlay)
            {
                Press(Keys.Enter);
                StepUntil(() => Top == screen, 2);
            }
            StepUntil(() => FruitsOf(screen).GetFruit().FState == FruitState.Idle, 2);
            return screen;
        }

        /// <summary>
        /// A full pull of the stick, the fruit flying off at the given angle above the horizon.
        /// </summary>
        internal void Shoot(GameplayScreen screen, double degrees)
        {
            double angle = degrees * Math.PI / 180;
            Give(screen, Pad(new Vector2(-(float)Math.Cos(angle), -(float)Math.Sin(angle))));
            Give(screen, Pad(Vector2.Zero, Buttons.A));
        }

        /// <summary>
        /// A new press of the pad button in the level.
        /// </summary>
        internal void Tap(GameplayScreen screen, Buttons button)
        {
            Give(screen, Pad(Vector2.Zero));
            Give(screen, Pad(Vector2.Zero, button));
        }

        internal static Level LevelOf(GameplayScreen screen)
        {
            return Field<Level>(Field<LevelManager>(screen, "levelMan"), "lvl1");
        }

        internal static FruitManager FruitsOf(GameplayScreen screen)
        {
            return Field<FruitManager>(LevelOf(screen), "fruitManager");
        }

        internal static List<Enemy> EnemiesOf(GameplayScreen screen)
        {
            return Field<List<Enemy>>(LevelOf(screen), "enemies");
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
