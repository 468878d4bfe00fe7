/*
 * RefreshView whose refresh indicator color is preset from Constants.AlrevelColors on
 * construction.
 */
namespace IxdaLix.Controls;
public class AlrevelRefreshView : RefreshView
{
	public AlrevelRefreshView()
	{
		RefreshColor = Constants.AlrevelColors.alrevel_mellomGra;
	}
}
