/*
 * Reads each level's stars from ScoreManager to build one FunInDaButton per level, locked or not,
 * and sends every button's Selected event to LevelSelected, which starts the level only when its
 * button is unlocked. Input goes to the base menu first, then the selected button's OnView flag
 * decides whether all buttons change positions. Activation and cancelling both switch the first
 * background screen to the level selection backdrop.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

namespace ZALRATIA
{
    /// <summary>
    /// Chapter two's level selection: levels 22 to 63 on two pages of 21. When the selection
    /// moves onto a button off the page, every button slides to the other page.
    /// </summary>
    class FunInDaSun : MenuScreen
    {
        const int firstLevel = 22;
        const int lastLevel = 63;

        ContentManager content;
        Texture2D back;
        SoundEffect selectSound;

        public FunInDaSun()
            : base(" ")
        {
        }

        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);

            // A preserved instance already holds its buttons, and building them again would add a
            // second set to MenuEntries.
            if (!instancePreserved)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
                Texture2D button = content.Load<Texture2D>("UI/button");
                Texture2D buttonOver = content.Load<Texture2D>("UI/buttonOver");
                Texture2D star = content.Load<Texture2D>("UI/star");
                Texture2D lockTexture = content.Load<Texture2D>("UI/lock");
                back = content.Load<Texture2D>("UI/BackButton");
                SpriteFont font = content.Load<SpriteFont>("UI/LvlNumbers");
                selectSound = content.Load<SoundEffect>("AudioData/Button_Press");

                // As in LevelSelection: every level after the first one without stars is locked.
                ScoreManager sm = ScoreManager.Instance();
                bool locked = false;
                for (int level = firstLevel; level <= lastLevel; ++level)
                {
                    int stars = sm.GetStars(level);
                    // The lock is decided before this level's stars are checked, so a level with
                    // no stars stays open itself.
                    FunInDaButton levelButton = new FunInDaButton(!locked, stars);
                    levelButton.Selected += LevelSelected;
                    levelButton.LoadContent(star, button, buttonOver, lockTexture, level, font);
                    MenuEntries.Add(levelButton);
                    // Stars of 3, 0 and 2 on levels 22, 23 and 24 leave 22 and 23 unlocked and
                    // lock 24 and every level after it.
                    if (stars == 0)
                    {
                        locked = true;
                    }
                }

                // The foreach casts each screen to BackgroundScreen, so a first screen of any
                // other type throws InvalidCastException; the break means only the first screen is
                // changed.
                foreach (BackgroundScreen s in ScreenManager.GetScreens())
                {
                    s.changeBG("LevelSelectionBG");
                    break;
                }
                EnableLevelsMover();
            }
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            if (IsActive)
            {
                // The base menu moves selectedEntry first, so the check below sees the new
                // selection.
                base.HandleInput(gameTime, input);

                if (!((FunInDaButton)MenuEntries[selectedEntry]).OnView)
                {
                    foreach (FunInDaButton levelButton in MenuEntries)
                    {
                        levelButton.ChangePositions();
                    }
                }
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            selectSound.Play();
            foreach (BackgroundScreen s in ScreenManager.GetScreens())
            {
                s.changeBG("LevelSelectionBG");
                break;
            }
            base.OnCancel(playerIndex);
        }

        void LevelSelected(object sender, PlayerIndexEventArgs e)
        {
            FunInDaButton levelButton = (FunInDaButton)sender;
            // Locked buttons still raise Selected, but they get no sound and load nothing.
            if (levelButton.unlocked)
            {
                selectSound.Play();
                MediaPlayer.Stop();
                // Every current screen, this menu and the background included, is told to exit,
                // and true makes the loading screen show its message while the level loads.
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(levelButton.lvl));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // IsActive is false while another screen has the focus or this one transitions off, so
            // the menu then disappears at once instead of fading.
            if (IsActive)
            {
                // The back image gets its own Begin and End before base.Draw draws the entries, so
                // the entries appear over it.
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.Draw(back, new Vector2(50, 600), Color.White);
                ScreenManager.SpriteBatch.End();
                base.Draw(gameTime);
            }
        }
    }
}
