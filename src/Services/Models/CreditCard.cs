namespace IxdaLix.Services.Models
{
    /// <summary>
    /// A payment card saved for the signed-in user, as the card API gives it; ExpiryDate as
    /// "yyyy-MM".
    /// </summary>
    public class CreditCard
    {
        public string Id { get; set; }

        public string MaskedPan { get; set; }

        public string ExpiryDate { get; set; }

        public string Issuer { get; set; }
    }
}
