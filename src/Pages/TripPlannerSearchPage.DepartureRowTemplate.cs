/*
 * Builds in code the visual tree for one departure row: a grid with three columns and two rows.
 * The first row shows an icon, a departure time and a formatted route label. The second row, one
 * unit high, holds a separator line. Each value shown comes from a binding to a DepartureViewModel
 * property by name, so the row fills in from whatever binding context the grid receives. Each call
 * creates a new grid with its own spans and line, so the returned rows share no views.
 */
using global::System;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Shapes;
using global::Microsoft.Maui.Graphics;
using global::IxdaLix.Constants;
using global::IxdaLix.Controls;
using global::IxdaLix.ViewModels.Entur;

namespace IxdaLix.Pages {
	
	public partial class TripPlannerSearchPage : global::IxdaLix.Pages.Base.BaseContentPage {
		
		
		internal sealed partial class DepartureRowTemplate
		{
			internal object LoadDataTemplate()
			{
				Color mediumGray = AlrevelColors.alrevel_mellomGra;
				Color lightGray = AlrevelColors.alrevel_lyseGra;
				Span publicCodeSpan = new Span();
				Span frontTextSpan = new Span();
				Span contractorSpan = new Span();
				FormattedString formattedText = new FormattedString();
				Line separator = new Line();
				Grid grid = new Grid();

				// The fixed widths of 35 and 45 units hold the 30-unit icon and the time. The star
				// column takes all remaining width for the route text.
				grid.ColumnDefinitions = new ColumnDefinitionCollection {new ColumnDefinition {Width = new GridLength(35)}, new ColumnDefinition {Width = new GridLength(45)}, new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}};
				grid.ColumnSpacing = 9;
				// The second row is exactly 1 unit high, sized for the separator line that sits in
				// it.
				grid.RowDefinitions = new RowDefinitionCollection {new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}, new RowDefinition {Height = new GridLength(1)}};
				grid.Padding = new Thickness(12, 0);

				Image icon = new NoAutomationImage();
				icon.SetValue(Grid.ColumnProperty, 0);
				icon.SetValue(Grid.RowProperty, 0);
				icon.SetValue(VisualElement.WidthRequestProperty, 30d);
				icon.SetValue(VisualElement.HeightRequestProperty, 30d);
				icon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
				icon.SetBinding(Image.SourceProperty, nameof(DepartureViewModel.IconName));
				icon.SetValue(View.MarginProperty, new Thickness(0, 7));
				grid.Children.Add(icon);

				SmallTitleLabel timeLabel = new SmallTitleLabel();
				timeLabel.SetValue(Grid.ColumnProperty, 1);
				timeLabel.SetValue(Grid.RowProperty, 0);
				timeLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
				timeLabel.SetBinding(Label.TextProperty, nameof(DepartureViewModel.DepartureTime));
				timeLabel.SetValue(View.MarginProperty, new Thickness(0, 7));
				grid.Children.Add(timeLabel);

				SmallTitleLabel routeLabel = new SmallTitleLabel();
				routeLabel.SetValue(Grid.ColumnProperty, 2);
				routeLabel.SetValue(Grid.RowProperty, 0);
				routeLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
				routeLabel.SetValue(View.MarginProperty, new Thickness(0, 7));
				// The spans render in the order they are added: public code, front text, then
				// contractor name. Only the contractor span gets an 11-point size and the
				// medium-gray color.
				publicCodeSpan.SetBinding(Span.TextProperty, nameof(DepartureViewModel.PublicCode));
				formattedText.Spans.Add(publicCodeSpan);
				frontTextSpan.SetBinding(Span.TextProperty, nameof(DepartureViewModel.FrontText));
				formattedText.Spans.Add(frontTextSpan);
				contractorSpan.SetBinding(Span.TextProperty, nameof(DepartureViewModel.ContractorName));
				contractorSpan.FontSize = 11;
				contractorSpan.TextColor = mediumGray;
				formattedText.Spans.Add(contractorSpan);
				routeLabel.SetValue(Label.FormattedTextProperty, formattedText);
				grid.Children.Add(routeLabel);

				separator.SetValue(Grid.RowProperty, 1);
				// Spanning all three columns lets the line run under the icon, time and route
				// cells.
				separator.SetValue(Grid.ColumnSpanProperty, 3);
				separator.Stroke = lightGray;
				// X2 of 500 draws the line from x 0 to 500. The -12 horizontal margin cancels the
				// grid's 12-unit padding, so the line starts at the grid's left edge.
				separator.X2 = 500;
				separator.SetValue(View.MarginProperty, new Thickness(-12, 0));
				grid.Children.Add(separator);
				return grid;
			}
		}
	}
}
