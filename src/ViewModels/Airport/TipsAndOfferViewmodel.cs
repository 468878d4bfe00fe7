/*
 * Card view model for an airport tip or offer, filled either from an Information item or from a
 * hotel. Derived properties turn the presence of an image or link into layout row heights and
 * button visibility. VoiceOverCard builds a screen-reader description from the current values each
 * time it is read.
 */
using System.Linq;
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using IxdaLix.Services.Models;
using System.Collections.Generic;
using System.Text;

namespace IxdaLix.ViewModels.Airport
{
    public class TipsAndOfferViewModel : ObservableObject
    {

        public string Id { get; set; }
        public string ImageUriSource { get; set; }
        public ImageSource Image { get; set; }
        /// <summary>
        /// 40 when there is neither an image URL nor an image, otherwise 125.
        /// </summary>
        public int ImageRowHeight => (ImageUriSource.NotPresent() && Image == null) ? 40 : 125;
        public string Title { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string Details { get; set; }
        public string Url { get; set; }
        public string UrlLabel { get; set; }

        public string Retailer { get; set; }

        public string RetailerLocation { get; set; }

        public int UrlButtonRowHeight => UrlLabel.NotPresent() ? 0 : 45;
        public bool ShowUrlButton { get; set; }

        /// <summary>
        /// Both constructors set UrlLabel to the read-more text or to null, so this stays false
        /// unless UrlLabel is later set to some other text.
        /// </summary>
        public bool ShowUrlDescButton => UrlLabel.IsPresent() && (UrlLabel.Equals(Strings.OffersPage_Facilities_ReadMore) == false);

        private List<Content> content;

        public List<Content> Content
        {
            get
            {
                return content;
            }
            set
            {
                // Assigning the same reference is ignored, and no change notification is raised in
                // either case.
                if (value == content)
                {
                    return;
                }

                content = value;
            }
        }

        public string VoiceOverCard => GetVoicerOverCard();
        public TipsAndOfferViewModel()
        {

        }
        public TipsAndOfferViewModel(Information information)
        {
            ImageUriSource = information.ImageUrl;
            Title = information.Title;
            Description = information.Description;
            Url = information.Link?.AbsoluteUri;
            UrlLabel = Url.IsPresent() ? Strings.OffersPage_Facilities_ReadMore : null;
            // When Url is present, UrlLabel holds the read-more text, so the Equals check passes.
            // When Url is absent, the && stops before Equals is called on null.
            ShowUrlButton = Url.IsPresent() && UrlLabel.Equals(Strings.OffersPage_Facilities_ReadMore);
        }

        public TipsAndOfferViewModel(Services.Hotel hotel)
        {
            ImageUriSource = hotel.ImageUrl;
            Title = hotel.Name;
            Location = hotel.Address;
            Description = hotel.Description;
            Url = hotel.Url;
            UrlLabel = Url.IsPresent() ? Strings.OffersPage_Facilities_ReadMore : null;
            ShowUrlButton = Url.IsPresent();
        }

        /// <summary>
        /// The header is Title, then Description and Location joined with no separator. Each
        /// Content entry and the link hint are added with AppendLine. Example: Title Spa,
        /// Description Relax, with no Location, no content and no Url, gives "Spa. Relax."
        /// </summary>
        private string GetVoicerOverCard()
        {

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append($"{Title}. {Description}{Location}.");
            if (Content?.Any() ?? false)
            {
                foreach (var item in Content)
                {
                    stringBuilder.AppendLine($"{item.Description} {item.Location}.");
                }
            }
            if (Url.IsPresent())
            {
                stringBuilder.AppendLine($"{UrlLabel}. {Strings.General_AccessibleOpen}");
            }

            return stringBuilder.ToString();
        }

    }
}
