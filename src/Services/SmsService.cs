using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel.Communication;

namespace IxdaLix.Services
{
    /// <summary>
    /// Opens the phone's SMS composer with the text and the receiver; false when it can't.
    /// </summary>
    public class SmsService : ISmsService
    {
        public async Task<bool> SendSms(string bodyText, string reciverPhoneNumber)
        {
            try
            {
                await Sms.ComposeAsync(new SmsMessage(bodyText, reciverPhoneNumber));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
