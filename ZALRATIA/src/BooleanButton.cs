#region File Description
//-----------------------------------------------------------------------------
// BooleanButton.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ZALRATIA
{
    /// <summary>
    /// A toggle button which can be either on or off.
    /// </summary>
    class BooleanButton : Button
    {
        string option;
        /// <summary>
        /// option keeps the bare label, because Text is overwritten with the value appended.
        /// </summary>
        bool value;

        /// <summary>
        /// Constructs a new boolean button.
        /// </summary>
        /// <param name="option">The option that this button represents.</param>
        /// <param name="value">The initial value of the button.</param>
        public BooleanButton(string option, bool value) : base(option)
        {
            this.option = option;
            this.value = value;
            GenerateText();
        }

        /// <summary>
        /// Toggles the value of the button when it is tapped.
        /// </summary>
        protected override void OnTapped()
        {
            // The value and text are updated before the base handler runs, so anything reacting to
            // the tap sees the new state.
            value = !value;
            GenerateText();
            base.OnTapped();
        }

        /// <summary>
        /// Regenerates the text of the button to show the new value of the option.
        /// </summary>
        private void GenerateText()
        {
            // For example, option "Sound" with value true gives "Sound: On".
            Text = string.Format("{0}: {1}", option, value ? "On" : "Off");
        }
    }
}
