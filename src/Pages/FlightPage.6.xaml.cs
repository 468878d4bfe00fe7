/*
 * Builds the header and the day rows of a flight-offer widget in code, from a list of daily flight
 * results. Render fills the localized texts and works out the distinct destination airports. It
 * wires one tap handler to both the airport label and the flight icon, which opens either a
 * multi-airport popup or a single-entry picker. It then walks the daily results in order, may
 * insert a no-flights placeholder for past dates, and appends one FlightOfferWidgetView per day.
 * FlightIcon, ToAirport, Back, SeeAll and FlightOfferWidget are existing page controls that the
 * method fills and rearranges.
 */
using CommunityToolkit.Maui;
using IxdaLix.Pages.Base;
using IxdaLix.Shared.Constants;
using FlyttApp.Extensions;
using Force.DeepCloner;
using Maui.GoogleMaps;
using Prism.Navigation;
using Shared;
using Shared.Business.Services;
using Shared.Constants;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Localization;
using IxdaLix.Shared.Localize;
using System.Text.Json;
using Shared.Business.Services.Flights;
using Shared.Business.Services.DropDown;
using IxdaLix.Shared.Managers.Flights;
using IxdaLix.Models;
using IxdaLix.Converter;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using SkiaSharp.Views.Maui;
using ScrollEventArgs = Telerik.Maui.Controls.ScrollEventArgs;
using Microsoft.Maui.Storage;
using Prism.Ioc;
using MethodTimer;
using LuxuryClub.Utils;
using Microsoft.Maui.Controls.Shapes;
using static IxdaLix.Models.AlertModel;
using Shared.Business.Services.NavigationService;
using IxdaLix.Pages.Travel.FlightPage;
using static IxdaLix.Pages.Travel.FlightPage.FlightTemplateModel;
using static IxdaLix.Pages.Components.MapFlightComponent;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.Messaging;
using static CommunityToolkit.Maui.ContentViews.Popup;
using IxdaLix.Managers.Flights;
using Microsoft.Maui.Layouts;
using IxdaLix.Shared.ViewModels.Flights;
using CommunityToolkit.Maui.Views;
using Maui.MaterialDesign.Controls;
using Platform = Microsoft.Maui.ApplicationModel.Platform;
using IxdaLix.Pages.SignOff.Popups;
using IxdaLix.Pages.Travel.FlightPage.Views;
using IxdaLix.Pages.SeatMap;
using IxdaLix.ViewModels;
using IxdaLix.Helpers;
using Microsoft.Maui.Controls.Internals;

namespace IxdaLix.Pages
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class FlightPage : BaseContentPage
    {
        void Render(FlightResultsRequest searchOffer, FromToDay fromDay, FromToDay toDay, List<FlightResults> dailyFlights)
        {
            ImageButton imageBtnUp = new ImageButton();
            ImageButton imageBtnDown = new ImageButton();

            string seeAllText = TextProvider.GetContent("flight_offers_widget_separator_link", 9664, "See all");
            MicrocopyLabel.Text = TextProvider.GetContent("flight_offers_widget_description", 9663, "Alrevel");
            Title.Text = TextProvider.GetContent("flight_offers_widget_title", 9662, "Pick up your flight home");
            // Airports are made distinct by Code, keeping first-seen order; for example, days
            // flying to A, B, A give [A, B] and a count of 2.
            var airports = dailyFlights.Select(x => x.ToAirport).DistinctBy(x => x.Code).ToList();
            // With one airport the label shows its name taken from the first daily entry;
            // FirstOrDefault returns null on an empty list, so the name passed is then null.
            ToAirport.Text = airports.Count > 1 ? _shared_localizationService.GetString(AlrevelLocalization.ToDestination_AirportCount, airports.Count) : _shared_localizationService.GetString(AlrevelLocalization.ToDestination_LocationAirport, dailyFlights.FirstOrDefault()?.ToAirport.Name);

            SeeAll.Text = seeAllText;
            SeeAll.Clicked += SeeAll_Clicked;
            imageBtnUp.Source = "up_small_old.png";
            imageBtnDown.Source = "down_small_old.png";

            imageBtnUp.BackgroundColor = Colors.Transparent;
            imageBtnDown.BackgroundColor = Colors.Transparent;

            HorizontalStackLayout horizontalStackLayout = new HorizontalStackLayout();

            // Icon, label and Back are nested in an inner row so that SeeAll follows them as the
            // second child of the outer header row.
            horizontalStackLayout.Add(new HorizontalStackLayout()
            {
                Children = { FlightIcon, ToAirport, Back }
            });
            horizontalStackLayout.Add(SeeAll);

            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // The handler captures airports and dailyFlights, so each tap works on the data passed
            // to this Render call.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // With several airports, every distinct airport becomes a popup entry and the
                // first one is passed as the current selection.
                if (airports.Count > 1)
                {
                    var newAirports = new List<AirportPopupModel>();

                    airports.ForEach(x =>
                    {
                        newAirports.Add(new AirportPopupModel
                        {
                            Name = x.Name,
                            Code = x.Code
                        });
                    });

                    var selectedAirport = new AirportPopupModel
                    {
                        Name = airports.FirstOrDefault().Name,
                        Code = airports.FirstOrDefault().Code
                    };

                    ShowAirportSelectionPopup(newAirports, selectedAirport);

                    return;
                }

                // With a single airport, the picker list holds only the destination of the first
                // daily entry, and the first distinct airport is passed as the current value.
                List<AirportSelectionModel> airportModels = new List<AirportSelectionModel>();

                var newAirport = new AirportSelectionModel()
                {
                    Country = dailyFlights.FirstOrDefault().ToAirport.Country,
                    Value = dailyFlights.FirstOrDefault().ToAirport.Name,
                    Key = dailyFlights.FirstOrDefault().ToAirport.Code
                };

                airportModels.Add(newAirport);

                OpenPopup(_navigationService, new AirportSelectionModel()
                {
                    Country = airports.FirstOrDefault().Country,
                    Value = airports.FirstOrDefault().Name,
                    Key = airports.FirstOrDefault().Code
                }, airportModels, _shared_localizationService.GetString(AlrevelLocalization.ToDestination_AirportPickerTitle));
            };

            // One recognizer instance is shared, so tapping either the label or the icon runs the
            // same handler.
            ToAirport.GestureRecognizers.Add(tapGestureRecognizer);
            FlightIcon.GestureRecognizers.Add(tapGestureRecognizer);
            FlightOfferWidget.Children.Add(horizontalStackLayout);

            // Only the Date part of now is compared below, against flight dates that are first
            // converted to local time.
            var today = DateTime.Now;
            // Kept across loop iterations: it is set from the first past entry only and afterwards
            // only moves forward.
            DateTime? tempPastDate = null;

            for (int i = 0; i < dailyFlights.Count; i++)
            {
                var item = dailyFlights[i];
                if (dailyFlights.Count > 0)
                {
                    // An entry counts as past when the local date of its first flight is before
                    // today's date.
                    if (item.Flights.FirstOrDefault().FlightDate.ToLocalTime().Date < today.Date)
                    {
                        // Unlike the comparisons around it, this takes the Date part of FlightDate
                        // without converting it to local time.
                        if (tempPastDate == null)
                            tempPastDate = item.Flights.FirstOrDefault().FlightDate.Date;

                        // Trace with several entries whose first past date is three days ago:
                        // three AddDays calls bring tempPastDate to today, and the loop ends.
                        // Later past entries then skip the loop, because tempPastDate is no longer
                        // before today. With one entry, the loop adds a placeholder and breaks,
                        // leaving tempPastDate unchanged.
                        while (item.Flights.FirstOrDefault().FlightDate.ToLocalTime().Date < today.Date && tempPastDate.Value < today.Date)
                        {
                            if (dailyFlights.Count == 1)
                            {
                                FlightOfferWidget.Children.Add(new NoFlightsPlaceholder(_shared_localizationService.GetString(AlrevelLocalization.ToDestination_NoFlights)));
                                break;
                            }

                            tempPastDate = tempPastDate.Value.AddDays(1);
                        }

                        // A placeholder is added only while tempPastDate is still before today,
                        // which after the loop holds only when it ended through the break.
                        if (dailyFlights.Count > 0)
                            if (tempPastDate < today.Date)
                                FlightOfferWidget.Children.Add(new NoFlightsPlaceholder(_shared_localizationService.GetString(AlrevelLocalization.ToDestination_NoFlights)));
                    }

                    // Every entry, past or not, gets its own day view, appended after any
                    // placeholder added for it.
                    var dayFlightsView = new FlightOfferWidgetView(item);
                    FlightOfferWidget.Children.Add(dayFlightsView);
                }
                else
                {
                    var flightsPlaceholder = new FlightsPlaceholder();

                    flightsPlaceholder.OnTapped = OnPopupOpenAsync;
                    FlightOfferWidget.Children.Add(flightsPlaceholder);
                }
            }
        }
    }
}
