/*
 * Shows a settings menu whose entries are a mute toggle and a credits button, with a back image
 * drawn in the lower left. Its textures load into a ContentManager created on a fresh Activate.
 * Cancelling switches the shared background back to the start-menu art. The toggle flips master
 * effect and music volume between silent and the main menu's levels.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace ZALRATIA
{
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        enum Ungulate
        {
            BactrianCamel,
            Dromedary,
            Llama,
        }

        /// <summary>
        /// Static settings outlive any one screen, so a new OptionsMenuScreen sees the values left
        /// by the last one.
        /// </summary>
        static Ungulate currentUngulate = Ungulate.Dromedary;

        static string[] languages = { "C#", "French", "Deoxyribonucleic acid" };
        static int currentLanguage = 0;

        static bool frobnicate = true;

        static int elf = 23;

        MenuEntry ungulateMenuEntry;
        MenuEntry languageMenuEntry;
        MenuEntry frobnicateMenuEntry;
        MenuEntry elfMenuEntry;
        ToggleButton volume;
        PauseButton credits;
        Texture2D back;
        ContentManager content;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            // Create our menu entries.
            ungulateMenuEntry = new MenuEntry(string.Empty);
            languageMenuEntry = new MenuEntry(string.Empty);
            frobnicateMenuEntry = new MenuEntry(string.Empty);
            elfMenuEntry = new MenuEntry(string.Empty);
            volume = new ToggleButton(new Vector2(450,200));
            credits = new PauseButton(new Vector2(750, 200));

            // This local named back shadows the texture field of the same name, which Activate
            // assigns.
            MenuEntry back = new MenuEntry("Back");

            // Hook up menu event handlers.
            credits.Selected += CreditsEntrySelected;
            volume.Selected += VolumeEntrySelected; 
            frobnicateMenuEntry.Selected += FrobnicateMenuEntrySelected;
            elfMenuEntry.Selected += ElfMenuEntrySelected;
            
            back.Selected += OnCancel;
            // Add entries to the menu.

            MenuEntries.Add(volume);
            MenuEntries.Add(credits);
        }

        #endregion
        /// <summary>
        /// Loads only on a fresh activation. The local credits texture shadows the button field,
        /// which is why the button is reached through this.credits.
        /// </summary>
        public override void Activate(bool instancePreserved)
        {
            base.Activate(instancePreserved);
            if (!instancePreserved)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
                back = content.Load<Texture2D>("UI/BackButton");
                Texture2D volumeIcon = content.Load<Texture2D>("UI/volume");
                Texture2D volumeToggles = content.Load<Texture2D>("UI/volumetoggles");
                Texture2D credits = content.Load<Texture2D>("UI/helpIcon");
                volume.LoadContent(volumeIcon, volumeToggles);
                this.credits.LoadContent(credits);
            }
        }


        #region Handle Input
        /// <summary>
        /// Restores the start-menu background before the base cancel runs; like the main menu, it
        /// casts and changes only the first screen, which must be a BackgroundScreen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            foreach (BackgroundScreen gs in ScreenManager.GetScreens())
            {
                gs.changeBG("startmenu_background");
                break;
            }
            base.OnCancel(playerIndex);
        }


        #endregion
        /// <summary>
        /// The back image is drawn in its own batch before the base draw, so the menu entries
        /// appear over it; back stays null until Activate runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(back, new Vector2(50, 600), Color.White);
            ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
        }
        void SetMenuEntryText()
        {
            // currentUngulate prints as its enum name, for example "Preferred ungulate:
            // Dromedary".
            ungulateMenuEntry.Text = "Preferred ungulate: " + currentUngulate;
            languageMenuEntry.Text = "Language: " + languages[currentLanguage];
            frobnicateMenuEntry.Text = "Frobnicate: " + (frobnicate ? "on" : "off");
            elfMenuEntry.Text = "elf: " + elf;
        }
        /// <summary>
        /// istoggled true means muted. From the untoggled state, one selection sets it and zeroes
        /// both volumes; a second selection clears it and restores 0.6 for effects and 1.5 for
        /// music, matching the main menu's start values.
        /// </summary>
        void VolumeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (volume.istoggled)
            {
                volume.istoggled = false;
                SoundEffect.MasterVolume = 0.6f;
                MediaPlayer.Volume = 1.5f;
            }
            else
            {                
                volume.istoggled = true;
                SoundEffect.MasterVolume = 0;
                MediaPlayer.Volume = 0;
            }
        }
        void CreditsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Opens credits for ControllingPlayer rather than for the player in the event
            // arguments.
            ScreenManager.AddScreen(new Credits(), ControllingPlayer);
        }
        void FrobnicateMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            frobnicate = !frobnicate;
            SetMenuEntryText();
        }
        void ElfMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            elf++;
            SetMenuEntryText();
        }
    }
}
