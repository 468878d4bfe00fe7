/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class PhonePage : BaseContentPage
{
    public PhonePage()
    {
        InitializeComponent();
    }
}
