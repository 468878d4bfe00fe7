using System.Collections.Generic;
using IxdaLix.Enums;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;

namespace IxdaLix.Pages
{
    /// <summary>
    /// Opens FacilitiesPage: the facilities to list (or null to fetch them for Iata), and the
    /// facilities saved on the flight when opened from a flight.
    /// </summary>
    public class FacilityDTO
    {
        public string Title { get; set; }

        public List<Facility> Facilities { get; set; }

        public List<FacilityViewModel> FacilitiesForFlight { get; set; }

        public string Iata { get; set; }

        public BrickType Type { get; set; }
    }
}
