/*
 * Page code-behind that builds its XAML layout and lays the page out again when an expander is
 * toggled.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls.Xaml;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages
{
    public partial class MyParkingsPage : BaseContentPage
    {
        public MyParkingsPage()
        {
            InitializeComponent();
        }

        private void Expander_OnExpandedChanged(object sender, ExpandedChangedEventArgs e)
        {
            // Toggling changes the expander's height, so the page layout is redone to fit the new
            // size.
            base.ForceLayout();
        }
    }
}
