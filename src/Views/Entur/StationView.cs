using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.ViewModels.Entur;
using Microsoft.Maui.Controls.Shapes;

namespace IxdaLix.Views.Entur;

/// <summary>
/// One stop of the stop search (a StopViewModel): its label and up to four category icons, the
/// first category rightmost, over a separator.
/// </summary>
public class StationView : Grid
{
	public StationView()
	{
		BackgroundColor = Colors.White;
		Padding = 7;
		ColumnSpacing = 6;
		RowSpacing = 6;
		ColumnDefinitions = new ColumnDefinitionCollection(
			new ColumnDefinition(GridLength.Star), new ColumnDefinition(25), new ColumnDefinition(25), new ColumnDefinition(25), new ColumnDefinition(25));
		RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(1));

		var label = new SmallTitleLabel
		{
			VerticalOptions = LayoutOptions.Center,
			VerticalTextAlignment = TextAlignment.Center,
			HorizontalOptions = LayoutOptions.Start
		};
		label.SetBinding(Label.TextProperty, nameof(StopViewModel.Label));
		this.Add(label, 0, 0);

		string[] categories = { nameof(StopViewModel.StopCategory4), nameof(StopViewModel.StopCategory3), nameof(StopViewModel.StopCategory2), nameof(StopViewModel.StopCategory1) };
		for (var i = 0; i < categories.Length; i++)
		{
			var icon = new NoAutomationImage
			{
				HeightRequest = 25,
				WidthRequest = 25,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
			};
			icon.SetBinding(Image.SourceProperty, categories[i]);
			this.Add(icon, i + 1, 0);
		}

		var separator = new Line
		{
			Stroke = AlrevelColors.alrevel_lyseGra,
			HeightRequest = 1,
			Margin = new Thickness(-7, 0),
			X2 = 600
		};
		this.AddWithSpan(separator, 1, 0, 1, 5);
	}
}
