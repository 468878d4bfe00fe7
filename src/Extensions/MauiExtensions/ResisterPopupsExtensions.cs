/*
 * Registers PopupService as the one shared IPopupService in the MAUI service collection, so every
 * consumer that resolves the interface gets the same instance.
 */
using IxdaLix.Services;using Microsoft.Extensions.DependencyInjection;using Microsoft.Maui.Hosting;using Microsoft.Maui.LifecycleEvents;

namespace IxdaLix.Extensions.MauiExtensions
{
    public static class ResisterPopupsExtensions
    {
        public static MauiAppBuilder UsePopups(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IPopupService, PopupService>();
            
            return builder;
        }
    }
}
