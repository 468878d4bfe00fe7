/*
 * ContentView whose layout is loaded from its XAML through InitializeComponent.
 */
namespace IxdaLix.Controls;

public partial class ChangedTag : ContentView
{
	public ChangedTag()
	{
		InitializeComponent();
	}
}
