using System.Globalization;
using System.Resources;
using IxdaLix.Resources.Strings;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// XAML access to the Strings resources: {extensions:Translate Key} or
    /// {extensions:Translate Text=Key}, where Key is the resource name with dots, e.g.
    /// "ProfilePage.YourProfile". Code calls ProvideValue(null) directly.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        /// <summary>
        /// The string for Text in Strings.Culture (the current UI culture when unset). A key
        /// without a value, or missing resources, give the key itself so the screen shows what is
        /// missing. The service provider is not used and may be null.
        /// </summary>
        public string ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            var key = Text.Trim();
            try
            {
                return Strings.ResourceManager.GetString(key, Strings.Culture) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }

        /// <summary>
        /// "no" when the strings are shown in Norwegian (nb, nn or no), otherwise "en", the only
        /// two languages the app has.
        /// </summary>
        public static string CurrentLanguage()
        {
            var language = (Strings.Culture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName;
            return language == "nb" || language == "nn" || language == "no" ? "no" : "en";
        }
    }
}
