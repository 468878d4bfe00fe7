using System.Globalization;
using System.Text;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Text checks and search normalisation used across pages, services and view models.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text holds something other than white space.
        /// </summary>
        public static bool IsPresent(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// True for null, empty or white-space-only text.
        /// </summary>
        public static bool NotPresent(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Trims and strips accents ("é" gives "e", "å" gives "a"), so typed search words match names
        /// written with or without them. Letters such as "ø" and "æ" have no accent and stay as they
        /// are. Null gives an empty string.
        /// </summary>
        public static string ToNormalizedString(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(value.Length);
            foreach (var c in value.Trim().Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c);
                }
            }

            return builder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Contains on the normalised forms of both texts. Case is ignored unless ignoreCase is false.
        /// </summary>
        public static bool ContainsStrNorm(this string value, string term, bool ignoreCase = true)
        {
            return value.ToNormalizedString().Contains(term.ToNormalizedString(),
                ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// Groups a card number in fours, e.g. "492500******0008" gives "4925 00** **** 0008".
        /// Spaces already in the text are dropped first; null gives an empty string.
        /// </summary>
        public static string ToCreditCardFormat(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var digits = value.Replace(" ", string.Empty);
            var builder = new StringBuilder();
            for (int i = 0; i < digits.Length; i++)
            {
                if (i > 0 && i % 4 == 0)
                {
                    builder.Append(' ');
                }
                builder.Append(digits[i]);
            }

            return builder.ToString();
        }
    }
}
