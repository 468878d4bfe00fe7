/*
 * Data holders for offer tiles shown in the UI: a title, an icon, an image, a background and a
 * command with its parameter. The auto-properties do not call SetProperty, so no change
 * notifications are raised.
 */
using Prism.Mvvm;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace IxdaLix.Models
{
    public class FlightOffer : BindableBase
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public ImageSource ImageSource { get; set; }

        public string BackgroundImage { get; set; }

        public ICommand FlightOfferCommand { get; set; }
        public object FlightOfferCommandParameter { get; set; }        
    }

    /// <summary>
    /// Adds grid placement values; ColumnSpan starts at 1, so an offer spans a single column unless
    /// set otherwise.
    /// </summary>
    public class WelnovelOffer : FlightOffer
    {
        public double Column { get; set; }

        public double ColumnSpan { get; set; } = 1;

        public double Row { get; set; }
    }
}
