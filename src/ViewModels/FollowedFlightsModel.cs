using System.Collections.Generic;

namespace IxdaLix.ViewModels
{
    /// <summary>
    /// The followed flights of one month, a group of the my-travels list under its Name.
    /// </summary>
    public class FollowedFlightsModel : List<FlightTravelCardViewModel>
    {
        public FollowedFlightsModel(string name, List<FlightTravelCardViewModel> flights) : base(flights)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
