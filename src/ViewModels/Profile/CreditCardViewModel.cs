/*
 * Wraps a stored credit card for display. It copies the card's fields and splits the expiry date
 * once in the constructor. The getters then derive the shown text, the issuer initial and the icon
 * file from those copies.
 */
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using IxdaLix.Services.Models;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.ViewModels.Profile
{
    public class CreditCardViewModel : ObservableObject
    {
        readonly string[] expDate;

        public CreditCardViewModel(CreditCard creditCard)
        {
            Id = creditCard.Id;
            MaskedPan = creditCard.MaskedPan;
            ExpiryDate = creditCard.ExpiryDate;
            Issuer = creditCard.Issuer;
            
            // Expects ExpiryDate as a four-digit year and a month joined by '-': "2027-05" splits
            // to ["2027","05"], which ExpiryDateFormatted shows after its label as "05/27". The
            // split is taken only here, so later assignments to ExpiryDate do not change
            // ExpiryDateFormatted.
            expDate = ExpiryDate.Split('-');
        }

        public string Id { get; set; }
        public string MaskedPan { get; set; }
        public string ExpiryDate { get; set; }
        public string Issuer { get; set; }
        public string MaskedPanFormatted => MaskedPan.IsPresent() ? MaskedPan.ToCreditCardFormat() : string.Empty;
        public string ExpiryDateFormatted => $"{Strings.CreditCard_ExpiryDate} {expDate[1]}/{expDate[0].Substring(2, 2)}";
        public bool IsDeletingCard { get; set; }
        public string IssuerFormatted => Issuer.IsPresent() ? Issuer.Substring(0, 1) : string.Empty;

        public string Icon
        {
            get
            {
                // Matches issuer names exactly and case-sensitively; any other issuer gets an
                // empty icon name.
                return Issuer switch
                {
                    "AmericanExpress" => "amex.png",
                    "Maestro" => "maestro.png",
                    "MasterCard" => "mastercard.png",
                    "Visa" => "visa.png",
                    _ => string.Empty
                };
            }
        }
        public override string ToString()
        {
            // Needs a MaskedPan of at least 14 characters. Everything from index 12 onward follows
            // the issuer, so a 16-character mask yields the issuer plus its last four characters.
            if (!Issuer.IsPresent() || !MaskedPan.IsPresent() || MaskedPan.Length <= 13)
                return string.Empty;
            return Issuer + " " + MaskedPan.Substring(12);
        }
    }
}
