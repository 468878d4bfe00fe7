using System.Collections.Generic;
using Location = IxdaLix.ViewModels.Location;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// A shop or a place to eat. Tags are the allergen tags, FacilityCategories the kind of
    /// place; both are filtered on by Id.
    /// </summary>
    public class Facility
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string FullImageUrl { get; set; }

        public string Email { get; set; }

        public string Url { get; set; }

        public string UrlText { get; set; }

        public List<Location> Locations { get; set; }

        public List<FacilityCategory> Tags { get; set; }

        public List<FacilityCategory> FacilityCategories { get; set; }

        public List<Deal> Deals { get; set; }
    }

    public class FacilityCategory
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A category or allergen chip on the filter page; Selected is toggled there.
    /// </summary>
    public class FacilityFilter : FacilityCategory, System.ComponentModel.INotifyPropertyChanged
    {
        private bool selected;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool Selected
        {
            get => selected;
            set
            {
                if (selected == value) return;
                selected = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Selected)));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(AutomationPropertiesHelpText)));
            }
        }

        public string AutomationPropertiesHelpText => Selected ? Resources.Strings.Strings.General_Selected : Resources.Strings.Strings.General_NotSelected;
    }

    /// <summary>
    /// A location chip (terminal area) on the facilities page.
    /// </summary>
    public class FacilityTag
    {
        public string Name { get; set; }
    }

    public class Deal
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string PriceBefore { get; set; }

        public string PriceNow { get; set; }
    }
}
