/*
 * Reduces the device language, read through IDeviceService resolved from Prism's container, to one
 * of the few codes the app supports. Each method falls back to English when the culture cannot be
 * found.
 */
using System.Globalization;
using IxdaLix.Services;
using Prism.Ioc;

namespace IxdaLix.Helpers
{
    public static class LanguageHelper
    {
        public static string CurrentLanguage()
        {
            try
            {
                // Bokmål "nb" and Nynorsk "nn" both fold into "no"; any other code, such as "sv",
                // becomes "en".
                var language = ContainerLocator.Container.Resolve<IDeviceService>().GetLanguage().TwoLetterISOLanguageName;

                if (language == "nb" || language == "nn")
                    language = "no";

                if (language != "no" && language != "en")  //Only support no and en, so set en when not no or en.
                    language = "en";

                return language;
            }
            catch (CultureNotFoundException)
            {
                return "en";
            }
        }

        /// <summary>
        /// Returns "nb-no" for both Norwegian variants and "en-uk" otherwise. The full culture name
        /// is matched, so a neutral "nb" with no region falls to the default.
        /// </summary>
        public static string CurrentLanguage_4LEtter()
        {
            try
            {
                // Matching is on the lower-cased culture name, so "nb-NO" with upper-case region
                // matches "nb-no".
                var language = ContainerLocator.Container.Resolve<IDeviceService>().GetLanguage().Name.ToLowerInvariant();

                switch (language)
                {
                    case "nb-no":
                        return "nb-no";
                    case "nn-no":
                        return "nb-no";
                    default:
                        return "en-uk";
                }
            }
            catch (CultureNotFoundException)
            {
                return "en-uk";
            }
        }
    }
}
