/*
 * Builds the page from its XAML markup at construction, on top of BaseContentPage.
 */
using IxdaLix.Pages.Base;
using IxdaLix.Converters.BehaviourConverters;
using IxdaLix.Behaviors;
using IxdaLix.Controls;
using IxdaLix.Constants;
using IxdaLix.Extensions;
namespace IxdaLix.Pages;

public partial class EmailPage : BaseContentPage
{
    public EmailPage()
    {
        // Creates the controls declared in XAML; they do not exist until this call runs.
        this.InitializeComponent();
    }
}
