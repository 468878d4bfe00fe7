/*
 * Entry for a stop or place, carrying its id, label and location, flags for last-used and
 * user-position entries, and up to four category icons. Each StopCategory property reads one index
 * of Categories and maps that category to an image file name.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Devices.Sensors;
using IxdaLix.Services.Enums;
using IxdaLix.Services.Models;

namespace IxdaLix.ViewModels.Entur
{
    public class StopViewModel
    {
        public bool LastUsed { get; set; }
        public bool UserPosition { get; set; }
        /// <summary>
        /// Null when Categories is null or empty.
        /// </summary>
        public string StopCategory1
        {
            get
            {
                if (Categories?.Any()??false)
                {
                    return SetCategortImage(Categories[0]);
                }
                return null;
            }
        }
        /// <summary>
        /// Null unless Categories has a second entry. With two categories, slots 1 and 2 return
        /// icons and slots 3 and 4 return null.
        /// </summary>
        public string StopCategory2
        {
            get
            {
                if (Categories?.Count > 1)
                {
                    return SetCategortImage(Categories[1]);
                }
                return null;
            }
        }
        public string StopCategory3
        {
            get
            {
                if (Categories?.Count > 2)
                {
                    return SetCategortImage(Categories[2]);
                }
                return null;
            }
        }
        public string StopCategory4
        {
            get
            {
                if (Categories?.Count > 3)
                {
                    return SetCategortImage(Categories[3]);
                }
                return null;
            }
        }

        public string EnTurId { get; set; }
        public string Label { get; set; }
        public Microsoft.Maui.Devices.Sensors.Location Location { get; set; }

        /// <summary>
        /// Several categories share an icon: Street, GroupOfStopPlaces, Poi, Vegadresse and Bydel
        /// all map to positioning.png. Any unlisted category yields an empty string rather than
        /// null.
        /// </summary>
        private string SetCategortImage(Category category)
        {
            switch (category)
            {

                case Category.OnstreetBus:
                case Category.BusStation:
                    return "bus.png";
                case Category.RailStation:
                    return "train.png";
                case Category.Street:
                case Category.GroupOfStopPlaces:
                case Category.Poi:
                case Category.Vegadresse:
                case Category.Bydel:
                    return "positioning.png";
                case Category.FerryStop:
                case Category.HarbourPort:
                    return "ferry.png";
                case Category.OnstreetTram:
                    return "tram.png";
                case Category.MetroStation:
                    return "metro.png";
                case Category.Airport:
                    return "airplane.png";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Starts as an empty list, and the StopCategory getters also handle it being set to null.
        /// </summary>
        public List<Category> Categories { get; set; } = new List<Category>();
    }

}
