namespace IxdaLix.Pages;

using Base;
using ViewModels;
using Microsoft.Maui.Controls;

public partial class FlightPage : BaseContentPage {

	/// <summary>
	/// Each method returns a new Binding on every call, so a binding object is never shared between
	/// tiles or target properties. nameof keeps the paths in step with renames on
	/// WelnovelFlightInfoTileModel.
	/// </summary>
	private static class FlightInfoTileBindings
	{
		/// <summary>
		/// Row heights are bound OneWay explicitly. The text and offers bindings leave the mode
		/// unset, so they use each target property's default mode.
		/// </summary>
		public static BindingBase WarningRowHeight() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.WarningRowHeight), BindingMode.OneWay);

		public static BindingBase DescRowHeight() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.DescRowHeight), BindingMode.OneWay);

		public static BindingBase OffersRowHeight() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.OffersRowHeight), BindingMode.OneWay);

		public static BindingBase Title() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.Title));

		public static BindingBase Warning() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.Warning));

		public static BindingBase Offers() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.Offers));

		public static BindingBase Info() =>
			new Binding(nameof(WelnovelFlightInfoTileModel.Info));
	}
}
