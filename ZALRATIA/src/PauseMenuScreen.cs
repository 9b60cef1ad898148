/*
 * Pause menu shown over a running level, with three image buttons. Resume closes the pause screen,
 * restart reloads the same level through the loading screen, and quit asks for confirmation before
 * going back to a level selection menu. The level number passed in decides both the label that
 * Draw shows and which selection screen quit opens, with 22 as the first level of the second
 * chapter. Activate loads the textures that Draw and the buttons use, and Unload releases them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
namespace ZALRATIA
{
    class PauseMenuScreen : MenuScreen
    {
        private Texture2D bg;
        ContentManager content;
        PauseButton resumeGameMenuEntry;
        PauseButton restartGameMenuEntry;
        PauseButton quitGameMenuEntry;
        private int currentLevel;
        public PauseMenuScreen(int lvl)
            : base("Paused")
        {
            currentLevel = lvl;
            // The buttons sit at y 300 for resume, 425 for restart and 550 for quit, and they are
            // added to MenuEntries in that same order, so up/down navigation matches the layout.
            resumeGameMenuEntry = new PauseButton(new Vector2(190, 300));
            quitGameMenuEntry = new PauseButton(new Vector2(190, 550));
            restartGameMenuEntry = new PauseButton(new Vector2(190, 425));
                

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            restartGameMenuEntry.Selected += Restart;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            ChangeToUpDownMenus();
        }
        
        public override void Activate(bool instancePreserved)
        {
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            content = new ContentManager(ScreenManager.Game.Services, "Content/UI");
            bg = content.Load<Texture2D>("pauseImg");
            resumeGameMenuEntry.LoadContent(content.Load<Texture2D>("pauseback"));//resume
            quitGameMenuEntry.LoadContent(content.Load<Texture2D>("levelIcon"));//changelevel
            restartGameMenuEntry.LoadContent(content.Load<Texture2D>("restartImg"));//reset
            
            base.Activate(instancePreserved);
        }

        public override void Unload()
        {
            content.Unload();
            spriteBatch.Dispose();
        }
        
        public override void Draw(GameTime gameTime)
        {
          if (IsActive)
          {
              spriteBatch.Begin();
              spriteBatch.Draw(bg, new Vector2(0, 0), Color.White);
              // In trial mode a few level numbers are shown as small numbers (14 as 4, 10 as 5, 22
              // as 6, 58 as 7); any other level number is shown unchanged.
              if (Guide.IsTrialMode)
              {
                  int ct = currentLevel;
                  if (ct == 14)
                  {
                      ct = 4;
                  }
                  else if(ct == 10)
                  {
                      ct = 5;
                  }
                  else if(ct == 22)
                  {
                      ct = 6;
                  }
                  else if (ct == 58)
                  {
                      ct = 7;
                  }

                  spriteBatch.DrawString(ScoreManager.Instance().numbers, ct.ToString(), new Vector2(210, 250), Color.White, 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 1);  
              }
              else
              {
                  // The full game adds a chapter prefix but keeps the raw level number: level 7
                  // shows "1-7" and level 25 shows "2-25".
                  if (currentLevel < 22)
                  {
                      spriteBatch.DrawString(ScoreManager.Instance().numbers, "1-" + currentLevel.ToString(), new Vector2(210, 250), Color.White, 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 1);  
                  }
                  else
                  {
                      spriteBatch.DrawString(ScoreManager.Instance().numbers, "2-" + currentLevel.ToString(), new Vector2(210, 250), Color.White, 0, new Vector2(0, 0), 0.75f, SpriteEffects.None, 1);  
                  }
              }
              spriteBatch.End();
              base.Draw(gameTime);
          }
        }
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            // The confirmation opens as a separate screen, and only its Accepted event leads to
            // ConfirmQuitMessageBoxAccepted.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Resume is wired to this method, so choosing it just exits the pause screen through the
        /// base behaviour.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }
        private void Restart(object sender, PlayerIndexEventArgs e)
        {
            // The loading screen gets true for slow loading, a null first screen and then a new
            // gameplay screen for the current level.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, null, new GameplayScreen(currentLevel));
        }
        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode)
            {
                // Every branch rebuilds the same stack: a background, the main menu, chapter
                // selection and a level list. Trial mode uses the trial background with
                // LevelSelection.
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new BackgroundScreen("LevelSelectionTrialBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
            }
            else
            {
                if (currentLevel < 22)
                {
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new LevelSelection());
                }
                else
                {
                    // Levels 22 and above return to FunInDaSun instead of LevelSelection.
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new BackgroundScreen("LevelSelectionBG"), new MainMenuScreen(), new ChapterSelection(), new FunInDaSun());
                }
            }
        }
    }
}
