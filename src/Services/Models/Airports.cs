using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// A titled group of airports for the grouped list on AirportsPage.
    /// </summary>
    public class Airports : List<AlrevelAirport>
    {
        public string Title { get; set; }

        public Airports(string title, List<AlrevelAirport> airports) : base(airports)
        {
            Title = title;
        }
    }
}
