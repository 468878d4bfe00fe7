/*
 * Holds a query text, a numeric weight and a trip pattern as settable properties on top of the
 * shared travel card base.
 */
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.ViewModels
{
    public class EnTurTravelCardViewModel : TravelCardBaseViewModel
    {
        public string Query { get; set; }

        public double Weight { get; set; }

        public TripPattern TripPattern { get; set; }

        public EnTurTravelCardViewModel(FollowedEnturTravel enturTravel)
        {
        }
    }
}
