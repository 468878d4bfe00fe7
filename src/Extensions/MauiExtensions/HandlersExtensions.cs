using IxdaLix.Controls;using IxdaLix.Handlers;using Microsoft.Maui.Hosting;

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
                handlers.AddHandler(typeof(AlrevelDatePicker), typeof(AlrevelDatePickerHandler));
                handlers.AddHandler(typeof(AlrevelDateTimePicker), typeof(AlrevelDateTimePickerHandler));
            });

            return builder;
        }
    }
}
