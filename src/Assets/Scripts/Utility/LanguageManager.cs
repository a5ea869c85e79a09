namespace Assets.Scripts.Utility
{
    /// <summary>
    /// The game's texts by language table index, read once from the language table that
    /// DF_XmlManager loads.
    /// </summary>
    public class LanguageManager
    {
        private const string _TEXT_LABEL = "Text";

        private static LanguageManager _instance;

        private readonly DF_XmlManager _xmlManager = new DF_XmlManager();

        private LanguageManager()
        {
            _xmlManager.Initialize();
        }

        public static LanguageManager GetInstance()
        {
            if (_instance == null)
                _instance = new LanguageManager();
            return _instance;
        }

        /// <summary>
        /// The text of the index, or an empty string for an index the table lacks.
        /// </summary>
        public string GetTextLanguageTable(int factoryIndex)
        {
            return _xmlManager.GetXmlDoc().GetString(factoryIndex, _TEXT_LABEL);
        }
    }
}
