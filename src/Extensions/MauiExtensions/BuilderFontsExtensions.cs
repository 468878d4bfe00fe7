/*
 * Registers three weights of the Alrevel font with MAUI's font configuration.
 */
using Microsoft.Maui.Hosting;

namespace IxdaLix.Extensions.MauiExtensions
{
    public static class BuilderFontsExtensions
    {
        public static MauiAppBuilder UseAlrevelFonts(this MauiAppBuilder builder)
        {
            builder.ConfigureFonts(fonts =>
            {
                // The second argument is the alias that FontFamily values use, for example
                // "Alrevel-Bold", not the file name.
                fonts.AddFont("alrevel-bold-webfont.ttf", "Alrevel-Bold");
                fonts.AddFont("alrevel-medium-webfont.ttf", "Alrevel-Medium");
                fonts.AddFont("alrevel-light-webfont.ttf", "Alrevel-Light");
            });

            return builder;
        }
    }
}
