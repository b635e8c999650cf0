/*
 * Holds a piece of text together with the language code it is written in, and uses "en" as the
 * code when only the text, or nothing, is given.
 */
namespace ObvaTor.Core.SkosImport
{
    public class LocalizedString
    {
        private const string DefaultLanguage = "en";
        private const string DefaultStringValue = "";

        private string _locale;
        public string Locale { get { return _locale; } set { _locale = value; } }

        private string _value;
        public string Value { get { return _value; } set { _value = value; } }

        public LocalizedString() : this(DefaultLanguage, DefaultStringValue) { }
        public LocalizedString(string value) : this(DefaultLanguage, value) { }

        public LocalizedString(string locale, string value)
        {
            Locale = locale;
            Value = value;
        }

        /// <summary>
        /// Returns only the text and drops the locale, so it is null when null was passed in as the
        /// value.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
