/*
 * Regex checks for characters a name may not contain. ContainsInvalidCharForName returns true on
 * the first match among three patterns: control, space and Latin-1 punctuation code points;
 * standalone Hangul jamo; and the name-specific symbol and emoji ranges.
 */
using System.Text.RegularExpressions;

namespace ProjectRpg
{
    public static class EmojiFilter
    {
        private static readonly string ReplaceString = "●";
        private const string RatinParttern = @"[\u0000-\u0020\u007F-\u00BF]";
        private static readonly Regex RatinRegex = new Regex(RatinParttern);

        private const string HanguljamoParttern = @"[\u1100-\u11FF\u3131-\u318E\uA960-\uA97C\uD7B0-\uD7FB]";
        private static readonly Regex HanguljamoRegex = new Regex(HanguljamoParttern);

        private const string SpecialCharPartternForNormal =
            @"\uD83C[\uDF00-\uDFFF]|\uD83D[\uDC00-\uDE4F\uDE80-\uDEFF]|[\u200C-\u303F\u3200-\u33FF]";

        private static readonly Regex SpecialCharForNormalRegex = new Regex(SpecialCharPartternForNormal);

        private const string SpecialCharPartternForName =
            @"\uD83C[\uDF00-\uDFFF]|\uD83D[\uDC00-\uDE4F\uDE80-\uDEFF]|[\u200C-\u303F\u3200-\u33FF\uA4F8-\uABFF\uD7FC-\uF8FF\uFB00-\uFB06\uFEFF-\uFF0F\uFF1A-\uFF20\uFF3B-\uFF40\uFF5B-\uFF65\uFFE2-\uFFFF]";

        private static readonly Regex SpecialCharForNameRegex = new Regex(SpecialCharPartternForName);

        public static bool ContainsInvalidCharForName(string text)
        {
            if (RatinRegex.IsMatch(text))
            {
                return true;
            }

            if (HanguljamoRegex.IsMatch(text))
            {
                return true;
            }

            if (SpecialCharForNameRegex.IsMatch(text))
            {
                return true;
            }

            return false;
        }

        
    }


}
