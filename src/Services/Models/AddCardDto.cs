namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The card API's answer to adding a card: the payment terminal to open and the transaction its
    /// status is later posted for.
    /// </summary>
    public class AddCardDto
    {
        public string TerminalUrl { get; set; }

        public string TransactionId { get; set; }
    }
}
