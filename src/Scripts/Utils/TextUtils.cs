using System.Text;

namespace Scripts.Utils
{
    public static class TextUtils
    {
        /// <summary>
        /// Upper-case words split by underscores, the form of localization keys:
        /// "MusicFestival" and "Music festival" give "MUSIC_FESTIVAL".
        /// </summary>
        public static string ToUnderscoreCase(string _value)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < _value.Length; i++)
            {
                char c = _value[i];
                if (char.IsWhiteSpace(c))
                {
                    c = '_';
                }
                else if (i > 0 && char.IsUpper(c) && char.IsLetterOrDigit(_value[i - 1]) && !char.IsUpper(_value[i - 1]))
                {
                    builder.Append('_');
                }
                builder.Append(char.ToUpperInvariant(c));
            }
            return builder.ToString();
        }
    }
}
