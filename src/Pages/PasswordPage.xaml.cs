/*
 * Code-behind for a page deriving from BaseContentPage; construction only loads its XAML-defined
 * layout.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using CommunityToolkit.Maui.Behaviors;

namespace IxdaLix.Pages
{
    public partial class PasswordPage : BaseContentPage
    {
        public PasswordPage()
        {
            // Builds the XAML-declared elements, so any code added after this call can use them.
            InitializeComponent();
        }
    }
}
