// Replacement for the Chinese2Pinyin library, which no registry here serves: the two calls the
// program makes, handed on to ICU4N's "Han-Latin; Latin-ASCII" transliterator.
using System.Text;
using ICU4N.Text;

namespace Chinese2Pinyin
{
    public static class Chinese2Pinyin
    {
        private static readonly Transliterator hanToLatin = Transliterator.GetInstance("Han-Latin; Latin-ASCII");

        /// <summary>
        /// 月亮 gives "yueliang": one character at a time, so no spaces come between syllables.
        /// Characters that aren't Chinese pass through unchanged.
        /// </summary>
        public static string Convert2Pinyin(string text)
        {
            return Convert(text, false);
        }

        /// <summary>
        /// 月亮 gives "yl".
        /// </summary>
        public static string Convert2FirstLetter(string text)
        {
            return Convert(text, true);
        }

        private static string Convert(string text, bool firstLetterOnly)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c < '\u4e00' || c > '\u9fff')
                {
                    sb.Append(c);
                    continue;
                }
                string pinyin = hanToLatin.Transliterate(c.ToString());
                sb.Append(firstLetterOnly ? pinyin.Substring(0, 1) : pinyin);
            }
            return sb.ToString();
        }
    }
}
