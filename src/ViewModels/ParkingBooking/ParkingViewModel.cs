/*
 * Wraps a Parking result for display and reads every value from it on each access, without change
 * notifications. Transfer details come from the first transfer only and feed the icon, the
 * transport sentence and the accessibility text. The description is split from simple HTML list
 * markup into separate lines.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IxdaLix.Extensions;
using IxdaLix.Services.Models;
using IxdaLix.Resources.Strings;

namespace IxdaLix.ViewModels.ParkingBooking
{
    public class ParkingViewModel
    {
        public Parking Parking;

        public ParkingViewModel(Parking parking)
        {
            Parking = parking;
        }

        public bool ShowMore => Extras?.Any() ?? false;
        public bool IsPromotionCodeApplied => Parking.IsPromotionCodeApplied;
        public string MaskedPan { get; set; }
        public string SearchExpires { get; set; }
        /// <summary>
        /// With extras, the details and show-more rows are 30 and 60 high; without them, 0 and 30.
        /// </summary>
        public double DetailsMinRowHeight => Extras?.Any() ?? false ? 30 : 0;
        public double ShowMoreRowHeight => Extras?.Any() ?? false ? 60  : 30;

        public List<Extra> Extras => Parking.Extras;

        public List<string> Desc
        {
            get
            {
                return GetDescriptionList(Parking.Description);
            }
        }

        public string Icon => Parking.Image;

        public string Descripton => Parking.Description;

        public string CarParkName
        {
            get
            {
                // Car park names starting with this prefix are shortened to "P&G". The comparison
                // is culture-invariant and case-sensitive.
                if (Parking.CarParkName.StartsWith("Forplass Avgang", StringComparison.InvariantCulture))
                {
                    return "P&G";
                }
                return Parking.CarParkName;
            }
        }

        public string Name => Parking.Name;

        public string MapImageUrl => Parking.MapImageUrl;

        public string NOPrice => $"kr {Parking.Price}";

        public string NOOrgininalPrice => $"kr {Parking.OriginalPrice}";

        /// <summary>
        /// This is an exact comparison of the two prices, so any difference at all shows the
        /// original price text.
        /// </summary>
        public bool ShowOriginalPrice => Parking.Price != Parking.OriginalPrice;

        public bool IsSoldOut => Parking.IsSoldOut;

        /// <summary>
        /// Empty string when Transfers has no entries; the list itself must be non-null.
        /// </summary>
        public string TransferMethod => Parking.Transfers.FirstOrDefault()?.TransferMethod ?? string.Empty;

        public string TransferTime => Parking.Transfers.FirstOrDefault()?.TransferTime ?? string.Empty;
        public string TransportMethodIcon => GetTransportIcon();
        public string TransportString => GetTrasnportString();
        public string AutomationParking => GetAutomationText();

        /// <summary>
        /// Builds the name, the original price only when it differs, the current price, a line
        /// break, the transport sentence and the tap hint.
        /// </summary>
        private string GetAutomationText()
        {
            var originalPriceText = string.Empty;
            if (ShowOriginalPrice)
            {
                originalPriceText = $", {Strings.FindParkingPage_AutomationOriginalPrice}: {NOOrgininalPrice}";
            }

            return $"{Name}{originalPriceText}, {Strings.FindParkingPage_AutomationCurrentPrice}: {NOPrice}." +
                $" {Environment.NewLine}" +
                $"{GetTrasnportString()}." +
                $" {Strings.General_AccessibleTap}";
        }
        private string GetTransportIcon()
        {
            // The enum name in TransferMethod must match in case. Only Walk and Bus have icons;
            // any other method, or a value that does not parse, gives an empty string.
            if (Enum.TryParse(typeof(TransportMethod), TransferMethod, out var isAvailable) && isAvailable is TransportMethod transportMethod)
            {
                switch (transportMethod)
                {
                    case TransportMethod.Walk:
                        return "gaa.png";
                    case TransportMethod.Bus:
                        return "Buss.png";

                }
            }
            return string.Empty;
        }

        private string GetTrasnportString()
        {
            // Built only when a transfer time exists. For example, time 5 with walking gives "5
            // <min text> <walk text> <to-terminal text>". An unrecognized method leaves an empty
            // gap in the sentence.
            if (!TransferTime.NotPresent())
            {
                {
                    return $"{TransferTime} {Strings.FindParkingPage_TransportMin} {GetTransportMethodString()} {Strings.FindParkingPage_ToTerminal}";
                }
            }
            return string.Empty;
        }


        private string GetTransportMethodString()
        {
            if (Enum.TryParse(typeof(TransportMethod), TransferMethod, out var isAvailable) && isAvailable is TransportMethod transportMethod)
            {
                switch (transportMethod)
                {

                    case TransportMethod.Walk:
                        return Strings.FindParkingPage_TransportMethodWalk;
                    case TransportMethod.Bus:
                        return Strings.FindParkingPage_TransportMethodBus;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Order matters: "&lt;/li&gt;" is removed before "li&gt;", so each "&lt;li&gt;" leaves
        /// just "&lt;" as an item marker. Example:
        /// "&lt;ul&gt;&lt;li&gt;A&lt;/li&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ul&gt;" becomes
        /// "&lt;A&lt;B", the first character is dropped, and the split gives A and B. If nothing is
        /// left after stripping, Remove throws, and a null description throws earlier.
        /// </summary>
        private List<string> GetDescriptionList(string desc)
        {
            desc = desc.Replace("<ul>", string.Empty)
            .Replace("</ul>", string.Empty)
            .Replace("</li>", string.Empty)
            .Replace("li>", string.Empty)
            .Replace("<p>", string.Empty)
            .Replace("</p>", string.Empty);

            string result = Regex.Replace(desc, @"\t|\n|\r", "");
            result = result.Remove(0, 1);
            return result.Split('<').ToList();
        }
    }
}
