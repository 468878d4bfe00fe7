/*
 * Defines a date-time picker view whose date and limits are two-way bindable properties and whose
 * minute step is one-way.
 */
using System;

namespace IxdaLix.Controls
{
    /// <summary>
    /// Date-time picker definition with the same date defaults as AlrevelDatePicker, plus a minute
    /// step.
    /// </summary>
    public class AlrevelDateTimePicker : View
    {
        /// <summary>
        /// Captured once per type, separate from the date picker's own field, so each type's
        /// defaults come from its own first-initialisation time.
        /// </summary>
        private static readonly DateTime DefaultDateTime = DateTime.UtcNow;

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

        /// <summary>
        /// Defaults to five years after the shared timestamp, matching the date picker's range.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty =
            BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(AlrevelDatePicker), DefaultDateTime.AddYears(5), BindingMode.TwoWay);

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        /// <summary>
        /// Defaults to 1, meaning every minute; being one-way, values flow only from the binding
        /// source to the control.
        /// </summary>
        public static readonly BindableProperty MinuteIntervalProperty =
            BindableProperty.Create(nameof(MinuteInterval), typeof(int), typeof(AlrevelDateTimePicker), 1, BindingMode.OneWay);

        public int MinuteInterval
        {
            get { return (int)GetValue(MinuteIntervalProperty); }
            set { SetValue(MinuteIntervalProperty, value); }
        }
    }
}
