using IxdaLix.Controls;using Microsoft.Maui.Hosting;
#if ANDROID
using IxdaLix.Handlers;
#endif

namespace IxdaLix.Extensions.MauiExtensions
{
    /// <summary>
    /// Maps the custom date picker controls to their platform handlers.
    /// </summary>
    public static class HandlersExtensions
    {
        public static MauiAppBuilder UseHandlers(this MauiAppBuilder builder)
        {
            builder.ConfigureMauiHandlers(handlers => {
                // Without this mapping the control would not use its custom handler for rendering.
                // The handlers are Android's; elsewhere the controls keep MAUI's own.
#if ANDROID
                handlers.AddHandler(typeof(AlrevelDatePicker), typeof(AlrevelDatePickerHandler));
                handlers.AddHandler(typeof(AlrevelDateTimePicker), typeof(AlrevelDateTimePickerHandler));
#endif
            });

            return builder;
        }
    }
}
