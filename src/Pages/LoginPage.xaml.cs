/*
 * Content page whose constructor only builds its XAML-declared layout.
 */
using IxdaLix.Pages.Base;
using CommunityToolkit.Maui.Core.Extensions;
using IxdaLix.Constants;


namespace IxdaLix.Pages;

public partial class LoginPage : BaseContentPage
{
  
    public LoginPage()
    {
        // Creates the paired XAML's controls.
        InitializeComponent();
    }
}
