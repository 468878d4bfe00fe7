/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class AboutTheAppPage : BaseContentPage
{
	public AboutTheAppPage()
    {
        // Must run first so the controls declared in XAML exist.
        InitializeComponent();
    }
}
