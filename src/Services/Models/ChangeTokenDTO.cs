/*
 * Pairs an old registration token with the new one that replaces it.
 */
namespace IxdaLix.Services.Models
{
    public class ChangeTokenDTO
    {
        public string NewRegistrationToken { get; set; }

        public string OldRegistrationToken { get; set; }
    }
}
