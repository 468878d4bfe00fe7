/*
 * A horizontal row control with four string bindable properties (icon, name, degrees and spoken
 * degrees text) that a page binds weather values into.
 */
namespace IxdaLix.Views;

public partial class WeatherView : HorizontalStackLayout
{
	/// <summary>
	/// Each property defaults to an empty string and binds two-way by default, so a binding without
	/// an explicit mode also writes view changes back to its source.
	/// </summary>
	public static BindableProperty WeatherIconProperty = BindableProperty.Create("WeatherIcon", typeof(string), typeof(WeatherView), string.Empty, BindingMode.TwoWay);

	public string WeatherIcon { get { return (string)GetValue(WeatherIconProperty); } set { SetValue(WeatherIconProperty, value); } }

	public static BindableProperty WeatherNameProperty = BindableProperty.Create("WeatherName", typeof(string), typeof(WeatherView), string.Empty, BindingMode.TwoWay);

	public string WeatherName { get { return (string)GetValue(WeatherNameProperty); } set { SetValue(WeatherNameProperty, value); } }

	public static BindableProperty DegreesProperty = BindableProperty.Create("Degrees", typeof(string), typeof(WeatherView), string.Empty, BindingMode.TwoWay);

	public string Degrees { get { return (string)GetValue(DegreesProperty); } set { SetValue(DegreesProperty, value); } }

	public static BindableProperty DegreesAutomationTextProperty = BindableProperty.Create("DegreesAutomationText", typeof(string), typeof(WeatherView), string.Empty, BindingMode.TwoWay);

	public string DegreesAutomationText { get { return (string)GetValue(DegreesAutomationTextProperty); } set { SetValue(DegreesAutomationTextProperty, value); } }

	public WeatherView()
	{
		// Builds the child elements declared in the paired XAML, which exist only after this call.
		InitializeComponent();
	}
}
