/*
 * Code-behind page whose constructor only loads its XAML-defined content.
 */
using IxdaLix.Pages.Base;


namespace IxdaLix.Pages;

public partial class HandlerPage : BaseContentPage
{
    public HandlerPage()
    {
        InitializeComponent();
    }
}
