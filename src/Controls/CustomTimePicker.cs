/*
 * Defines a bindable view that describes a time picker and reports its outcome. Its properties
 * carry settings and state through bindings. ShowTimePicker flips the two-way ShowingTimePicker
 * flag. SendSelected and SendCanceled reduce SelectedDateTime to a time of day, pass that to the
 * matching command, and then raise the matching event.
 */
using System.Windows.Input;

namespace IxdaLix.Controls;

public class CustomTimePicker : View
{
    public static readonly BindableProperty MinuteIntervalProperty = BindableProperty.Create(nameof(MinuteInterval), typeof(int), typeof(CustomTimePicker), 1, BindingMode.OneWay);
    public static readonly BindableProperty ShowingTimePickerProperty = BindableProperty.Create(nameof(ShowingTimePicker), typeof(bool), typeof(CustomTimePicker), null, BindingMode.TwoWay);
    public static readonly BindableProperty CanceledCommandProperty = BindableProperty.Create(nameof(CanceledCommand), typeof(ICommand), typeof(CustomTimePicker), null, BindingMode.TwoWay);
    public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(CustomTimePicker), null, BindingMode.TwoWay);
    public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(CustomTimePicker), null, BindingMode.TwoWay);
    public static readonly BindableProperty SelectedDateTimeProperty = BindableProperty.Create(nameof(SelectedDateTime), typeof(DateTime), typeof(CustomTimePicker), null, BindingMode.TwoWay);

    /// <summary>
    /// Mode is a plain property rather than a bindable one, so changing it raises no
    /// property-changed notification.
    /// </summary>
    public DatePickerMode Mode { get; set; }

    public int MinuteInterval
    {
        get => (int)GetValue(MinuteIntervalProperty);
        set => SetValue(MinuteIntervalProperty, value);
    }

    public bool ShowingTimePicker
    {
        get => (bool)GetValue(ShowingTimePickerProperty);
        set => SetValue(ShowingTimePickerProperty, value);
    }

    public ICommand CanceledCommand
    {
        get => (ICommand)GetValue(CanceledCommandProperty);
        set => SetValue(CanceledCommandProperty, value);
    }

    public ICommand SelectedCommand
    {
        get => (ICommand)GetValue(SelectedCommandProperty);
        set => SetValue(SelectedCommandProperty, value);
    }

    public DateTime MinimumDate
    {
        get => (DateTime)GetValue(MinimumDateProperty);
        set => SetValue(MinimumDateProperty, value);
    }

    public DateTime SelectedDateTime
    {
        get => (DateTime)GetValue(SelectedDateTimeProperty);
        set => SetValue(SelectedDateTimeProperty, value);
    }

    public void ShowTimePicker()
    {
        // This toggles rather than sets, so a second call hides the picker again. Because the
        // binding is two-way, the new value flows back to the bound source.
        ShowingTimePicker = !ShowingTimePicker;
    }

    public event EventHandler Canceled;
    public void SendCanceled()
    {
        // The date part and milliseconds are dropped, so 14:30:45.500 becomes a TimeSpan of
        // 14:30:45. A null command is skipped, and the command runs before the event.
        CanceledCommand?.Execute(new TimeSpan(SelectedDateTime.Hour, SelectedDateTime.Minute, SelectedDateTime.Second));
        Canceled?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Selected;
    public void SendSelected()
    {
        // This uses the same conversion and the same command-then-event order as the cancel path.
        SelectedCommand?.Execute(new TimeSpan(SelectedDateTime.Hour, SelectedDateTime.Minute, SelectedDateTime.Second));
        Selected?.Invoke(this, EventArgs.Empty);
    }
}
