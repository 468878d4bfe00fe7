using IxdaLix.Events;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class ConsentGroupPage : BaseContentPage
{
    public ConsentGroupPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The consent list raises events, not commands; they go on to the model's commands.
    /// </summary>
    private void Handle_ConsentToggled(object sender, ConsentEventArgs e) =>
        (BindingContext as ConsentGroupPageModel)?.ToggleConsentCommand.Execute(e.Consent);

    private void Handle_ConsentLinkTapped(object sender, ConsentEventArgs e) =>
        (BindingContext as ConsentGroupPageModel)?.OpenLinkCommand.Execute(e.Consent);
}
