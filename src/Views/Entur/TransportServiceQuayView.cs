/*
 * Builds one leg row of a trip: a three-column grid with the start time, the mode icon and a stack
 * that holds the origin name, any disruption notices and, when the leg has intermediate stops, a
 * tappable stop count, a hidden stop list and the destination name. The constructor sets up the
 * columns and stores the leg, then RenderQuay builds every child from that leg in one pass.
 * Tapping the stack toggles the stop list with a fade. An accessible name that sums up the leg is
 * set on the whole grid.
 */
#nullable disable
using System.Text;
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Views.Entur;

public class TransportServiceQuayView : Grid
{
	/// <summary>
	/// The leg supplies every value shown; it must be assigned before RenderQuay runs.
	/// </summary>
	private readonly EnTurTripBasicLegInfo _leg;

	public TransportServiceQuayView(EnTurTripBasicLegInfo leg)
	{
		ColumnSpacing = 6;
		// The three column widths (40, 50, star) match the column indices 0, 1 and 2 used in
		// RenderQuay.
		ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
		ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
		ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
		Padding = new Thickness(17, 0);
		Margin = new Thickness(0, 0, 0, 17);
		_leg = leg;

		RenderQuay();
	}

	private void RenderQuay()
	{
		AutomationProperties.SetIsInAccessibleTree(this, true);

		var startTimeLbl = SetUpStartTimeLabel();
		var modeImage = new NoAutomationImage {
			VerticalOptions = LayoutOptions.Start, Source = _leg.ModeIcon, WidthRequest = 32, HeightRequest = 30
		};

		var namelbl = SetUpNameLabel();
		// For air legs this replaces the text from SetUpNameLabel with the plain origin name, so
		// no line code badge is shown.
		if (_leg.ModeIsAir) namelbl.FormattedText = _leg.FromPlaceName;

		// Margins depend on whether the time label has Text. Text is only assigned for unaltered
		// times, so the label that uses only FormattedText gets the smaller top margin.
		IntermediateQuayListMarginHandler(startTimeLbl, modeImage, namelbl);

		var quayContainer = new VerticalStackLayout { Spacing = 6 };
		quayContainer.Children.Add(namelbl);

		// The order of these calls sets the vertical order: name, notices, then the stop count,
		// stop list and destination.
		AddSituationMessagesIfAny(quayContainer);
		RenderIntermediateQuays(quayContainer);

		this.AddChild(startTimeLbl, 0, 0);
		this.AddChild(modeImage, 1, 0);
		this.AddChild(quayContainer, 2, 0);

		SetAutomationText();
	}

	private SmallTitleLabel SetUpStartTimeLabel()
	{
		var startTimeLbl = new SmallTitleLabel();
		// Both time spans appear only when real-time data shows a change: the aimed time is struck
		// through and the expected time goes on the next line.
		if (_leg.Realtime && _leg.IsStartTimeAltered) {
			var startFormat = new FormattedString();
			startFormat.Spans.Add(new Span {
				Text = _leg.AimedStartTime, TextDecorations = TextDecorations.Strikethrough
			});
			startFormat.Spans.Add(new Span { Text = $"{Environment.NewLine}{_leg.ExpectedStartTime}" });
			startTimeLbl.FormattedText = startFormat;
		}
		else {
			startTimeLbl.Text = _leg.ExpectedStartTime;
		}

		return startTimeLbl;
	}

	private ContentLabel SetUpNameLabel()
	{
		var namelbl = new ContentLabel();
		// With a line, the name is followed by its public code on a light grey badge, padded by
		// two spaces on each side.
		if (_leg.Line != null) {
			var formattedText = new FormattedString();
			formattedText.Spans.Add(new Span { Text = $"{_leg.FromPlaceName}  " });
			formattedText.Spans.Add(new Span {
				Text = $"  {_leg.Line.PublicCode}  ", BackgroundColor = AlrevelColors.alrevel_lysereGra
			});
			namelbl.FormattedText = formattedText;
		}
		else {
			namelbl.FormattedText = _leg.FromPlace;
		}

		return namelbl;
	}

	private void AddSituationMessagesIfAny(VerticalStackLayout quayContainer)
	{
		// A null or empty situation list adds nothing, not even the grey container.
		if (_leg.Situations.IsNullOrEmpty()) return;
		var language = LanguageHelper.CurrentLanguage();
		var situationsContainer = new VerticalStackLayout {
			Padding = 7,
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Fill,
			Spacing = 6
		};
		// Duplicates are removed with SituationDescComparer before any rows are built.
		foreach (var situation in _leg.Situations.Distinct(new SituationDescComparer()).ToList()) {
			// The inner assignment sets RowSpacing on this view rather than on situationGrid,
			// because the right side of an initializer is an ordinary expression; situationGrid
			// itself gets only ColumnSpacing 6.
			var situationGrid = new Grid { ColumnSpacing = RowSpacing = 6 };
			situationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
			situationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			situationGrid.RowDefinitions.Add(new RowDefinition { Height = 20 });
			situationGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			situationGrid.VerticalOptions = LayoutOptions.Fill;

			// The badge colours depend on whether any situation on the whole leg is an Incident,
			// so every badge on the leg shares one style: yellow with black "!" and border,
			// otherwise mid-grey with a white "!".
			var frame = new Frame {
				VerticalOptions = LayoutOptions.Start,
				Padding = 0,
				HasShadow = false,
				CornerRadius = 9,
				BorderColor = _leg.Situations.Any(l => l.ReportType == ReportType.Incident)
					? AlrevelColors.alrevel_black
					: AlrevelColors.alrevel_mellomGra,
				Content = new ExtraSmallTitleLabel {
					Text = "!",
					FontSize = 12,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					TextColor = _leg.Situations.Any(l => l.ReportType == ReportType.Incident)
						? AlrevelColors.alrevel_black
						: AlrevelColors.alrevel_white
				},
				BackgroundColor = _leg.Situations.Any(l => l.ReportType == ReportType.Incident)
					? AlrevelColors.AlrevelVarselGul
					: AlrevelColors.alrevel_mellomGra,
				HeightRequest = 16,
				WidthRequest = 16
			};
			situationGrid.AddChild(frame, 0, 0);

			var informationText = new ContentLabel {
				VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill
			};

			// An entry is kept when its value is present and its language is either absent or
			// equal to the current language, ignoring case.
			var stringBuilder = new StringBuilder();
			if (situation.Summary.Any()) {
				foreach (var summary in situation.Summary)
					if (summary.Language.NotPresent() && summary.Value.IsPresent())
						stringBuilder.Append($"{summary.Value}{Environment.NewLine}");
					else if (language.Equals(summary.Language, StringComparison.OrdinalIgnoreCase) &
					         summary.Value.IsPresent()) stringBuilder.Append($"{summary.Value}{Environment.NewLine}");
			}

			if (situation.Description.Any()) {
				// A blank line separates the description block from any summary text already
				// added.
				if (stringBuilder.Length > 0) stringBuilder.AppendLine();
				foreach (var description in situation.Description)
					if (description.Language.NotPresent() & description.Value.IsPresent())
						stringBuilder.Append($"{description.Value}{Environment.NewLine}");
					else if (language.Equals(description.Language, StringComparison.OrdinalIgnoreCase) &
					         description.Value.IsPresent())
						stringBuilder.Append($"{description.Value}{Environment.NewLine}");
			}

			if (situation.Advice.Any()) {
				if (stringBuilder.Length > 0) stringBuilder.AppendLine();
				foreach (var advice in situation.Advice)
					if (advice.Language.NotPresent() & advice.Value.IsPresent())
						stringBuilder.Append($"{advice.Value}{Environment.NewLine}");
					else if (language.Equals(advice.Language, StringComparison.OrdinalIgnoreCase) &
					         advice.Value.IsPresent())
						stringBuilder.Append($"{advice.Value}{Environment.NewLine}");
			}

			var fullInformationText = stringBuilder.ToString();

			informationText.Text = fullInformationText;
			// Only the last character of the trailing newline is removed, so for example "Delay"
			// plus a newline becomes "Delay".
			if (informationText.Text.IsPresent())
				informationText.Text = informationText.Text.Remove(informationText.Text.Length - 1);

			// The text spans column 1 across both rows, next to the badge in row 0.
			situationGrid.AddChild(informationText, 1, 0, 1, 2);

			situationsContainer.Children.Add(situationGrid);
		}

		situationsContainer.BackgroundColor = AlrevelColors.alrevel_lysereGra;
		situationsContainer.VerticalOptions = LayoutOptions.Fill;

		quayContainer.Children.Add(situationsContainer);
	}

	private void RenderIntermediateQuays(VerticalStackLayout quayContainer)
	{
		// With null intermediate stops there is no stop count, no stop list and no destination
		// label.
		if (_leg.IntermediateQuaysIsNull) return;

		var collapseView = new HorizontalStackLayout { Spacing = 6, Margin = new Thickness(0, 3) };
		var icon = new Image { Source = "updown.png", WidthRequest = 15, HeightRequest = 15 };
		collapseView.Children.Add(icon);
		// This reads as the stop count, the localized stops word and the leg duration in brackets,
		// for example 3 stops with 25 minutes.
		var intermediatequayText = new ContentLabel {
			Text = $"{_leg.IntermediateQuays.Count} {Strings.TripPlanner_Stops} ({GetTotalTravelTimeOfQuayList()})",
			TextColor = AlrevelColors.alrevel_mellomGra
		};
		collapseView.Children.Add(intermediatequayText);

		// The list starts hidden and fully transparent; ShowList makes it visible and fades it in.
		var quayList = new VerticalStackLayout {
			IsVisible = false, Padding = new Thickness(12, 0, 0, 8), Opacity = 0
		};

		AddStopsToList(quayList);

		// The tap is on the whole container, so tapping the name or the notices also toggles the
		// list.
		RegisterTapGesture(quayContainer, collapseView, quayList);

		var toPlaceLbl = new SmallTitleLabel { Text = _leg.ToPlaceName };

		quayContainer.Children.Add(collapseView);
		quayContainer.Children.Add(quayList);
		quayContainer.Children.Add(toPlaceLbl);
	}

	private void RegisterTapGesture(VerticalStackLayout quayContainer, HorizontalStackLayout collapseView,
		VerticalStackLayout quayList)
	{
		var tapRecognizer = new TapGestureRecognizer();
		tapRecognizer.Tapped += (_, _) => {
			// The current visibility of the list decides which way the toggle goes.
			if (!quayList.IsVisible)
				ShowList(collapseView, quayList);
			else
				HideList(collapseView, quayList);
		};

		quayContainer.GestureRecognizers.Add(tapRecognizer);
	}

	private void ShowList(HorizontalStackLayout collapseView, VerticalStackLayout quayList)
	{
		// The stop count row is hidden while the list shows and comes back when it is hidden.
		collapseView.IsVisible = false;
		quayList.IsVisible = true;
		AnimateFadeIn(quayList);
	}

	private void HideList(HorizontalStackLayout collapseView, VerticalStackLayout quayList)
	{
		collapseView.IsVisible = true;
		// The zero-length fade is not awaited, and the list is hidden right away.
		AnimateFadeOut(quayList);
		quayList.IsVisible = false;
	}

	private void AnimateFadeIn(VerticalStackLayout quayList)
	{
		// The 300 ms fade is not awaited.
		quayList.FadeTo(1, 300);
	}

	private void AnimateFadeOut(VerticalStackLayout quayList)
	{
		quayList.FadeTo(0, 0);
	}

	private void IntermediateQuayListMarginHandler(Label timeLabel, NoAutomationImage iconImg, Label nameLabel)
	{
		// When a stop list exists, the icon and time are pushed down. Bus, rail/water/tram and
		// metro each get their own icon margin, and other modes keep the default.
		if (!_leg.IntermediateQuaysIsNull) {
			if (_leg.ModeIsBus) iconImg.Margin = new Thickness(10, 21.5, 10, 0);

			if (_leg.ModeIsRail || _leg.ModeIsWater || _leg.ModeIsTram) iconImg.Margin = new Thickness(10, 20, 10, 0);

			if (_leg.ModeIsMetro) iconImg.Margin = new Thickness(12, 20, 12, 0);

			// A time label with Text gets a top margin of 27, otherwise 18.5.
			timeLabel.Margin = timeLabel.Text.IsPresent()
				? new Thickness(0, 27, 0, 0)
				: new Thickness(0, 18.5, 0, 0);
		}
		else {
			iconImg.Margin = new Thickness(10, 0);
			nameLabel.Margin = new Thickness(0, 7, 0, 0);
			timeLabel.Margin = timeLabel.Text.IsPresent()
				? new Thickness(0, 7, 0, 0)
				: new Thickness(0);
		}
	}

	private void AddStopsToList(VerticalStackLayout quayList)
	{
		foreach (var iQ in _leg.IntermediateQuays)
			quayList.Children.Add(new ContentLabel {
				Text = $"• {iQ.Name}", TextColor = AlrevelColors.alrevel_mellomGra, Margin = new Thickness(0, 8, 0, 0)
			});
	}

	private string GetTotalTravelTimeOfQuayList()
	{
		try {
			// Only the Hours and Minutes parts are used, so days are dropped. For example, 95
			// minutes gives 1 and 35 and shows both, while 40 minutes shows minutes only.
			var elapsedTime = _leg.ExpectedEndDateTime.Subtract(_leg.ExpectedStartDateTime);
			if (elapsedTime.Hours > 0)
				return $"{elapsedTime.Hours} {Strings.Date_Hours} {elapsedTime.Minutes} {Strings.Date_Minutes}";

			return $"{elapsedTime.Minutes} {Strings.Date_Minutes}";
		}
		catch (FormatException e) {
			this.AppCenterCrashReport(nameof(GetTotalTravelTimeOfQuayList), e,
				new Dictionary<string, string> { { "Message", "Error formating date, " + e.Message } });
			return Strings.Error_ProblemFormatingDate;
		}
	}

	private void SetAutomationText()
	{
		// With null stops the count is empty, but the duration is still computed.
		var stopsInfo =
			$"{_leg.IntermediateQuays?.Count} {Strings.TripPlanner_Stops} ( {GetTotalTravelTimeOfQuayList()} )";
		var description = string.Empty;

		if (_leg.ModeIsFeet) {
			var walkDescription =
				$"{GetAccessibleTravelMode(_leg.Mode)}, {_leg.FromPlace}, {Strings.TripPlanner_At} {_leg.ExpectedStartTime} {Strings.TripPlanner_To} {_leg.ToPlaceName}";

			// Walk legs add the stop info only when the count is above zero. Other modes never use
			// stopsInfo.
			description = _leg.IntermediateQuays?.Count > 0 ? $"{walkDescription}. {stopsInfo}." : $"{walkDescription}.";
		}
		else {
			description =
				$"{GetAccessibleTravelMode(_leg.Mode)}, {_leg.ExpectedStartTime} {Strings.TripPlanner_To} {_leg.ToPlaceName}. {_leg.FromPlace}.";
		}

		AutomationProperties.SetName(this, description);
	}

	private string GetAccessibleTravelMode(Mode icon)
	{
		// Bus and Coach share one word, and modes not listed give an empty string, so the
		// description starts with a comma.
		return icon switch {
			Mode.Air => Strings.TripPlanner_Airplane,
			Mode.Bus or Mode.Coach => Strings.TripPlanner_Bus,
			Mode.Water => Strings.TripPlanner_Ferry,
			Mode.Rail => Strings.TripPlanner_Rail,
			Mode.Metro => Strings.TripPlanner_Subway,
			Mode.Tram => Strings.TripPlanner_Tram,
			Mode.Foot => Strings.TripPlanner_Walk,
			_ => string.Empty
		};
	}
}
