/*
 * Picker that hands each selection change to a bindable command, passing the newly selected item
 * as the command parameter.
 */
using System.Windows.Input;

namespace IxdaLix.Controls;
public class ExtPicker : Picker
{
    public static readonly BindableProperty SelectedCommandProperty =
        BindableProperty.Create(nameof(SelectedCommand),
            typeof(ICommand),
            typeof(ExtPicker),
            null,
            BindingMode.TwoWay);

    public ICommand SelectedCommand
    {
        get => (ICommand)GetValue(SelectedCommandProperty);
        set => SetValue(SelectedCommandProperty, value);
    }

    public ExtPicker()
    {
        // Nothing runs when no command is bound, and a cleared selection passes a null item.
        SelectedIndexChanged += (s, e) => SelectedCommand?.Execute(SelectedItem);
    }
}
