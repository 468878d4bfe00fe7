namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The texts AssistantSmsReturnPage shows after a request was sent by SMS.
    /// </summary>
    public class SmsSentText
    {
        public string Title { get; set; }

        public string P1 { get; set; }

        public string P2 { get; set; }
    }
}
