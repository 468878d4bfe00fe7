/*
 * Plain ContentPage whose constructor does nothing beyond loading its markup-defined layout.
 */
namespace IxdaLix.Pages;

public partial class CouponsPage : ContentPage
{
    public CouponsPage()
    {
        InitializeComponent();
    }
}
