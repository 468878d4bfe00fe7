/*
 * Grid-derived view whose constructor only loads its markup-declared content.
 */
namespace IxdaLix.Pages.Views;

public partial class ProfileLoggedInLayout : Grid
{
    public ProfileLoggedInLayout()
    {
        InitializeComponent();
    }
}
