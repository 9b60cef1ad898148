namespace ZALRATIA
{
    /// <summary>
    /// A menu entry with an OnTapped hook, empty here, for subclasses such as BooleanButton to override.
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
