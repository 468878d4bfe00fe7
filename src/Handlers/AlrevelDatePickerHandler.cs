/*
 * Connects the AlrevelDatePicker control to a native Android DatePicker widget. The handler is
 * built with the static PropertyMapper. When a mapped control property changes, MAUI calls the
 * matching static Map method. That method reads the value from the control and passes it to an
 * instance Set method on the same handler. CreatePlatformView supplies the widget the handler
 * wraps, built with the handler's Android context.
 */
using System;
using IxdaLix.Controls;
using Android.Widget;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Graphics;
using Color = Microsoft.Maui.Graphics.Color;

namespace IxdaLix.Handlers
{
    public class AlrevelDatePickerHandler : ViewHandler<AlrevelDatePicker, DatePicker>
    {
        /// <summary>
        /// Static field initializers run before the first instance is constructed, so the base
        /// receives the fully populated PropertyMapper even though it is declared further down.
        /// </summary>
        public AlrevelDatePickerHandler() : base(PropertyMapper, ViewCommandMapper)
        {
        }

        /// <summary>
        /// MAUI calls this to create the native widget; Context is the Android context the handler
        /// was connected with.
        /// </summary>
        protected override DatePicker CreatePlatformView()
        {
            return new DatePicker(Context);
        }

        /// <summary>
        /// Map methods are static so they fit the mapper's delegate signature; each one forwards a
        /// single control property to the handler instance.
        /// </summary>
        static void MapDate(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetDate(control.Date);
        }

        void SetDate(DateTime date)
        {
        }

        static void MapMinimumDate(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetMinDate(control.MinimumDate);
        }

        void SetMinDate(DateTime date)
        {
        }

        static void MapMaximumDate(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetMaxDate(control.MaximumDate);
        }

        void SetMaxDate(DateTime date)
        {
        }

        static void MapTextColor(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetTextColor(control.TextColor);
        }

        void SetTextColor(Color textColor)
        {
        }

        static void MapDateTimeFormat(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetDateTimeFormat(control.DateTimeFormat);
        }

        void SetDateTimeFormat(string dateFormat)
        {
        }

        static void MapMode(AlrevelDatePickerHandler handler, AlrevelDatePicker control)
        {
            handler.SetDatePickerMode(control.Mode);
        }

        void SetDatePickerMode(DatePickerMode mode)
        {
        }

        /// <summary>
        /// Chaining to ViewHandler.ViewMapper keeps the standard view properties mapped as well,
        /// and nameof keys stay in step if a control property is renamed.
        /// </summary>
        public static IPropertyMapper<AlrevelDatePicker, AlrevelDatePickerHandler> PropertyMapper = new PropertyMapper<AlrevelDatePicker, AlrevelDatePickerHandler>(ViewHandler.ViewMapper)
        {
            [nameof(AlrevelDatePicker.Date)] = MapDate,
            [nameof(AlrevelDatePicker.MinimumDate)] = MapMinimumDate,
            [nameof(AlrevelDatePicker.MaximumDate)] = MapMaximumDate,
            [nameof(AlrevelDatePicker.TextColor)] = MapTextColor,
            [nameof(AlrevelDatePicker.DateTimeFormat)] = MapDateTimeFormat,
            [nameof(AlrevelDatePicker.Mode)] = MapMode,
        };        
    }
}
