/*
 * Plain ContentPage whose constructor only loads its markup-defined layout through
 * InitializeComponent.
 */
namespace IxdaLix.Pages;

public partial class CouponPage : ContentPage
{
	public CouponPage()
	{
		InitializeComponent();
	}
}
