namespace Legends.Screens
{
    /// <summary>
    /// Represents an item in the main menu.
    /// </summary>
    public class  MenuEntry
    {
        /// <summary>
        /// Defaults to empty, but the constructors overwrite it with whatever text is passed,
        /// including null.
        /// </summary>
        private string _text = string.Empty;
        private bool _showNew;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool ShowNew
        {
            get { return _showNew; }
            set { _showNew = value; }
        }

        public MenuEntry(string text) : this(text, false)
        {
        }

        public MenuEntry(string text, bool showNew)
        {
            Text = text;
            ShowNew = showNew;
        }
    } // End of class
} // End of namespace
