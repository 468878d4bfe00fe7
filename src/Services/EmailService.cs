using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.Communication;

namespace IxdaLix.Services
{
    /// <summary>
    /// Opens the phone's e-mail composer addressed to one recipient; false when it can't.
    /// </summary>
    public class EmailService : IEmailService
    {
        public async Task<bool> SendEmail(string recipient)
        {
            try
            {
                await Email.ComposeAsync(new EmailMessage { To = new List<string> { recipient } });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
