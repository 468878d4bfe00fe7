using System.ComponentModel;
using IxdaLix.Controls;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class MyProfilePage : BaseContentPage
{
    /// <summary>
    /// The e-mail and phone values; each moves right to make room while its "not confirmed" alert
    /// icon, in the same cell, shows.
    /// </summary>
    private FadedLabel EmailLabel;
    private FadedLabel PhoneLabel;

    public MyProfilePage()
    {
        InitializeComponent();
    }

    private void EmailNotConfirmedPropertyChanged(object sender, PropertyChangedEventArgs e) => IndentForAlertIcon(sender, e, EmailLabel);

    private void PhoneNotConfirmedPropertyChanged(object sender, PropertyChangedEventArgs e) => IndentForAlertIcon(sender, e, PhoneLabel);

    private static void IndentForAlertIcon(object sender, PropertyChangedEventArgs e, Label label)
    {
        if (e.PropertyName != nameof(IsVisible) || sender is not View icon || label == null)
        {
            return;
        }

        label.Margin = new Thickness(icon.IsVisible ? icon.WidthRequest + 5d : 0d, 0d, 0d, 0d);
    }
}
