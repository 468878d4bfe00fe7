using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;

namespace IxdaLix.Extensions.MauiExtensions
{
    public static class DebuggingExtensions
    {
        public static MauiAppBuilder UseDebugging(this MauiAppBuilder builder)
        {
#if DEBUG
            builder.Logging.AddDebug();
#endif

            return builder;
        }
    }
}
