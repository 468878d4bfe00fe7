using IxdaLix.Extensions;

namespace IxdaLix.Converters
{
    public static class PhoneNumberFormatterConverter
    {
        public static string Convert(object value)
        {
            // Non-strings are shown through ToString; null becomes an empty string.
            if (value == null || !(value is string))
            {
                return value?.ToString() ?? string.Empty;
            }

            string phone = (string)value;

            string countryCode = string.Empty;
            string number;

            // Exactly eight characters is taken as a bare local number with no prefix.
            if (phone.Length != 8)
            {
                if (phone.StartsWith("0047") || phone.StartsWith("+47"))
                {
                    countryCode = phone.StartsWith("0047") ? phone.Substring(0, 4) : phone.Substring(0, 3);
                    // The rest after "0047" or "+47" needs at least eight characters; any past
                    // eight are dropped.
                    number = phone.StartsWith("0047") ? phone.Substring(4, phone.Length - 4) : phone.Substring(3, phone.Length - 3);
                }
                else
                {
                    return phone;
                }
            }
            else
            {
                number = phone;
            }

            // Groups as 3-2-3, e.g. "+4712345678" gives "+47 123 45 678" and "12345678" gives "123
            // 45 678".
            return $"{(countryCode.IsPresent() ? countryCode + " " : string.Empty)}{number.Substring(0, 3)} {number.Substring(3, 2)} {number.Substring(5, 3)}";
        }
    }
}
