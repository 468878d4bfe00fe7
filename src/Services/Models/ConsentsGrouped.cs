using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// The user's consents of one group, as the consents API gives them.
    /// </summary>
    public class ConsentsGrouped
    {
        public string Title { get; set; }

        public List<Consent> Consents { get; set; }
    }
}
