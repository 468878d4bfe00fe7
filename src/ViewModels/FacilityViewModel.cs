using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels
{
    /// <summary>
    /// A facility as the lists and the details page show it. Saved with the followed travel, so it
    /// round-trips through JSON.
    /// </summary>
    public partial class FacilityViewModel : ObservableObject
    {
        [ObservableProperty]
        private bool _addedToFlight;

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public string FullImageUrl { get; set; }

        public string Description { get; set; }

        public string Email { get; set; }

        public List<Deal> Deals { get; set; }

        public List<Location> Locations { get; set; }

        public List<FacilityCategory> Tags { get; set; }

        public List<FacilityCategory> FacilityCategories { get; set; }

        public string LinkButtonText { get; set; }

        public string LinkButtonUrl { get; set; }

        public double LinkButtonHeight { get; set; }

        public string Iata { get; set; }

        /// <summary>
        /// The list the facility was chosen from (shopping or food and drinks), for analytics.
        /// </summary>
        public string Category { get; set; }

        public FacilityViewModel()
        {
        }

        public FacilityViewModel(Facility facility, string iata, string title)
        {
            Name = facility.Name;
            ImageUrl = facility.ImageUrl;
            FullImageUrl = facility.FullImageUrl.IsPresent() ? facility.FullImageUrl : facility.ImageUrl;
            Description = facility.Description;
            Email = facility.Email;
            Deals = facility.Deals;
            Locations = facility.Locations;
            Tags = facility.Tags;
            FacilityCategories = facility.FacilityCategories;
            LinkButtonUrl = facility.Url;
            LinkButtonText = facility.Url.IsPresent()
                ? (facility.UrlText.IsPresent() ? facility.UrlText : Strings.OffersPage_Facilities_ReadMore)
                : null;
            LinkButtonHeight = facility.Url.IsPresent() ? 65 : 0;
            Iata = iata;
            Category = title;
        }
    }
}
