namespace ZALRATIA
{
    /// <summary>
    /// A menu entry that reacts to a tap.
    /// </summary>
    class Button : MenuEntry
    {
        public Button(string text)
            : base(text)
        {
        }

        protected virtual void OnTapped()
        {
        }
    }
}
