/*
 * Opens the platform phone dialer with a given number and reports the outcome as a bool instead of
 * throwing.
 */
using IxdaLix.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;

namespace IxdaLix.Services;

public class PhoneService : IPhoneService
{
    /// <summary>
    /// Returns false for a missing number or for any exception from PhoneDialer.Open. True means
    /// only that the dialer was asked to open, not that a call took place.
    /// </summary>
    public bool Call(string reciverPhoneNumber)
    {
        if (reciverPhoneNumber.NotPresent())
            return false;
            
        try
        {
            PhoneDialer.Open(reciverPhoneNumber);
            return true;
        }
        catch (ArgumentNullException)
        {
            return false;
        }
        catch (FeatureNotSupportedException)
        {
            // Phone Dialer is not supported on this device.
            return false;
        }
        catch (Exception ex)
        {
            // Other error has occurred.
            return false;
        }
    }
}
