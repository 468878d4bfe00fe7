/*
 * Defines a date picker view whose date, limits, text colour and display format are two-way
 * bindable properties, plus a mode value and an unfocus event that outside code raises through
 * OnDateUnfocused. The default date and both limit defaults come from one timestamp shared by
 * every instance.
 */
using System;

namespace IxdaLix.Controls
{
    public class AlrevelDatePicker : View
    {
        /// <summary>
        /// Read once, when the type is first initialised, so every picker gets the same UTC default
        /// rather than its own creation time; MaximumDate's default is five years after that
        /// moment.
        /// </summary>
        private static readonly DateTime DefaultDateTime = DateTime.UtcNow;

        public event EventHandler DateUnfocused;
        /// <summary>
        /// Public so a caller can signal the unfocus; with no subscribers the null-conditional call
        /// does nothing.
        /// </summary>
        public void OnDateUnfocused() => DateUnfocused?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A plain auto-property, not bindable, so setting it raises no change notification and
        /// cannot be a binding target.
        /// </summary>
        public DatePickerMode Mode { get; set; }

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(AlrevelDatePicker), DefaultDateTime, BindingMode.TwoWay);

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }



        public static readonly BindableProperty MinimumDateProperty =
            BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(AlrevelDatePicker), DefaultDateTime, BindingMode.TwoWay);

        public DateTime MinimumDate
        {
            get { return (DateTime)GetValue(MinimumDateProperty); }
            set { SetValue(MinimumDateProperty, value); }
        }

        public static readonly BindableProperty MaximumDateProperty =
            BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(AlrevelDatePicker), DefaultDateTime.AddYears(5), BindingMode.TwoWay);

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }



        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(AlrevelDatePicker), Microsoft.Maui.Graphics.Colors.Black, BindingMode.TwoWay);

        public Microsoft.Maui.Graphics.Color TextColor
        {
            get { return (Microsoft.Maui.Graphics.Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }



        /// <summary>
        /// Defaults to a day.month.two-digit-year pattern separated by dots; no validation callback
        /// is attached to this or the other properties.
        /// </summary>
        public static readonly BindableProperty DateTimeFormatProperty =
            BindableProperty.Create(nameof(DateTimeFormat), typeof(string), typeof(AlrevelDatePicker), "dd.MM.yy", BindingMode.TwoWay);

        public string DateTimeFormat
        {
            get { return (string)GetValue(DateTimeFormatProperty); }
            set { SetValue(DateTimeFormatProperty, value); }
        }

    }
}
