/*
 * The constructor sets gate, status and status description once, and the private setters keep them
 * from being changed outside the class.
 */
namespace IxdaLix.Services.Models
{
        public class GateItem
        {
            public GateItem(string gate, string status, string statusDescription)
            {
                Gate = gate;
                Status = status;
                StatusDescription = statusDescription;
            }

            public string Gate { get; private set; }

            public string Status { get; private set; }

            public string StatusDescription { get; private set; }
        }
}
