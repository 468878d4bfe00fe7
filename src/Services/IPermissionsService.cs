/*
 * A camera permission flag with an allowed event, plus an asynchronous push permission check and
 * request.
 */
namespace IxdaLix.Services
{
	public interface IPermissionsService
	{
		event EventHandler CameraAllowed;
		void UserHasAllowedCamera();
		bool HasAllowedCamera();
		Task<bool> IsPushPermittedAsync();
		Task RequestNotificationPermissionAsync();
	}
}
