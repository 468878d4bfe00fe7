/*
 * Shows one consent item as a grid that expands and collapses its full text and optional link, and
 * raises events carrying that consent when its toggle or link is used. Expanding sizes the rows
 * first, waits, then shows and fades in the labels. Collapsing zeroes the rows, then fades the
 * labels out and hides them.
 */
using IxdaLix.Events;
using IxdaLix.Extensions;
using IxdaLix.Services.Models;

namespace IxdaLix.Pages.Views;

public partial class ConsentView : Grid
{
    public event EventHandler<ConsentEventArgs> ConsentToggled;
    public event EventHandler<ConsentEventArgs> LinkTapped;

    private readonly Consent _consent;

    public ConsentView(Consent consent)
    {
        InitializeComponent();
        // The consent is both the XAML binding source and the payload of both events.
        BindingContext = _consent = consent;
    }

    private async void Handle_Expanded(object sender, EventArgs e)
    {
        fullConsentRow.Height = new GridLength(1, GridUnitType.Star);
        // The link row only gets space when the consent has link text.
        consentLinkRow.Height = _consent.LinkText.IsPresent() ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        await Task.Delay(200); //Make sure the rows are set so layout is correct
        FullConsentLabel.IsVisible = true;
        LinkLabel.LinkLabelIsvisible = LinkLabel.ChevronVisible = _consent.LinkText.IsPresent();
        await Task.WhenAll(FullConsentLabel.FadeTo(1, 100), LinkLabel.FadeTo(1, 100));
        // The full text joins the accessibility tree only once it is shown.
        AutomationProperties.SetIsInAccessibleTree(FullConsentLabel, true);
    }

    private async void Handle_Collapsed(object sender, EventArgs e)
    {
        consentLinkRow.Height = new GridLength(0);
        fullConsentRow.Height = new GridLength(0);
        await Task.WhenAll(FullConsentLabel.FadeTo(0, 100), LinkLabel.FadeTo(0, 100));
        FullConsentLabel.IsVisible = false;
        LinkLabel.LinkLabelIsvisible = LinkLabel.ChevronVisible = false;
        // Opacity is reset so the next expand fades in from fully transparent.
        FullConsentLabel.Opacity = 0;
        LinkLabel.Opacity = 0;
        AutomationProperties.SetIsInAccessibleTree(FullConsentLabel, false);
    }

    void Handle_Toggled(object sender, EventArgs e)
    {
        // If nothing has subscribed, nothing is raised.
        ConsentToggled?.Invoke(this, new ConsentEventArgs { Consent = _consent });
    }

    void Handle_LinkTapped(object sender, EventArgs e)
    {
        LinkTapped?.Invoke(this, new ConsentEventArgs { Consent = _consent });
    }
}
