/*
 * Builds the row shown for one public transport trip in a list. It returns a cell holding a white
 * grid with three columns of 45, remaining and 45 units, and three rows of 20, 25 and remaining
 * height. The top row shows the date and total time. The second row shows the start time, an
 * origin image and the end time. The last row shows the trip's legs. Each call creates a new cell,
 * and its bindings resolve against whatever BindingContext that cell receives.
 */
namespace IxdaLix.Pages;

using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Prism.Navigation;
using IxdaLix.Controls;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels.Entur;
using IxdaLix.Views.Entur;

public partial class TripPlannerSearchPage : BaseContentPage
{
  internal sealed partial class PublicTransportTripTemplate {
    internal object LoadDataTemplate() // <DataTemplate>
    {
      var cell = new NoSelectColorViewCell();
      // Each generated cell gets its own NameScope, so element names are looked up per cell rather
      // than in one scope shared by every row.
      NameScope.SetNameScope(cell, new NameScope());

      var grid = new Grid
      {
        Padding = new Thickness(16.0, 11.0, 16.0, 10.0),
        VerticalOptions = LayoutOptions.Center,
        BackgroundColor = Colors.White,
      };
      // The fixed outer columns hold the start and end times. The star column between them gets
      // the remaining width, which the origin image fills.
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45.0) });
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
      grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45.0) });
      grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20.0) });
      grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25.0) });
      // The header and time rows have fixed heights of 20 and 25. The legs view in the star row
      // takes whatever height is left.
      grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

      var dateLabel = new ContentLabel
      {
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center,
      };
      Grid.SetColumn(dateLabel, 0);
      Grid.SetRow(dateLabel, 0);
      // The date spans columns 0 and 1, and the total time spans columns 1 and 2 and is
      // end-aligned. Both labels share the middle column, starting from opposite sides.
      Grid.SetColumnSpan(dateLabel, 2);
      // The binding path comes from nameof on the view model, so renaming the property also
      // updates the path.
      dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(PublicTransportTripViewModel.Date)));
      AutomationProperties.SetIsInAccessibleTree(dateLabel, false);
      grid.Children.Add(dateLabel);

      var totalTimeLabel = new ContentLabel
      {
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalTextAlignment = TextAlignment.End,
        HorizontalOptions = LayoutOptions.End,
      };
      Grid.SetColumn(totalTimeLabel, 1);
      Grid.SetColumnSpan(totalTimeLabel, 2);
      Grid.SetRow(totalTimeLabel, 0);
      totalTimeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PublicTransportTripViewModel.TotalTime)));
      AutomationProperties.SetIsInAccessibleTree(totalTimeLabel, false);
      grid.Children.Add(totalTimeLabel);

      var startTimeLabel = new ContentLabel
      {
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center,
      };
      Grid.SetColumn(startTimeLabel, 0);
      Grid.SetRow(startTimeLabel, 1);
      startTimeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PublicTransportTripViewModel.StartTime)));
      AutomationProperties.SetIsInAccessibleTree(startTimeLabel, false);
      grid.Children.Add(startTimeLabel);

      var fromImage = new NoAutomationImage
      {
        Source = ImageSource.FromFile("from.png"),
        HeightRequest = 25.0,
        VerticalOptions = LayoutOptions.Center,
        HorizontalOptions = LayoutOptions.Fill,
      };
      Grid.SetRow(fromImage, 1);
      Grid.SetColumn(fromImage, 1);
      AutomationProperties.SetIsInAccessibleTree(fromImage, false);
      grid.Children.Add(fromImage);

      var endTimeLabel = new ContentLabel
      {
        VerticalOptions = LayoutOptions.Center,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalTextAlignment = TextAlignment.End,
        HorizontalOptions = LayoutOptions.End,
      };
      Grid.SetRow(endTimeLabel, 1);
      Grid.SetColumn(endTimeLabel, 2);
      endTimeLabel.SetBinding(Label.TextProperty, new Binding(nameof(PublicTransportTripViewModel.EndTime)));
      AutomationProperties.SetIsInAccessibleTree(endTimeLabel, false);
      grid.Children.Add(endTimeLabel);

      var legsView = new TransportServiceLegsView();
      Grid.SetColumn(legsView, 0);
      Grid.SetRow(legsView, 2);
      // Spanning only columns 0 and 1 leaves the 45-unit right column empty below the end time.
      Grid.SetColumnSpan(legsView, 2);
      legsView.SetBinding(TransportServiceLegsView.ItemsSourceProperty, new Binding(nameof(PublicTransportTripViewModel.EnTurRouteBasicLegInfo)));
      grid.Children.Add(legsView);

      cell.View = grid;
      return cell;
    }
  }
}
