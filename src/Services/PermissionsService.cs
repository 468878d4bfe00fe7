using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace IxdaLix.Services
{
    /// <summary>
    /// The phone's permissions for notifications and the camera. The notification permission is
    /// asked of the phone; a phone without a permission system (Essentials not implemented on this
    /// platform, as on the plain net10.0 build) lets the app notify, so push counts as permitted.
    /// </summary>
    public class PermissionsService : IPermissionsService
    {
        private const string CameraAllowedKey = "camera_allowed_key";

        public event EventHandler CameraAllowed;

        public void UserHasAllowedCamera()
        {
            Preferences.Set(CameraAllowedKey, true);
            CameraAllowed?.Invoke(this, EventArgs.Empty);
        }

        public bool HasAllowedCamera() => Preferences.Get(CameraAllowedKey, false);

        public async Task<bool> IsPushPermittedAsync()
        {
            try
            {
                return await Permissions.CheckStatusAsync<Permissions.PostNotifications>() == PermissionStatus.Granted;
            }
            catch (NotImplementedException)
            {
                return true;
            }
        }

        public async Task RequestNotificationPermissionAsync()
        {
            try
            {
                await Permissions.RequestAsync<Permissions.PostNotifications>();
            }
            catch (NotImplementedException)
            {
            }
        }
    }
}
