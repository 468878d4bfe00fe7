using System.Globalization;

namespace IxdaLix.Services
{
	/// <summary>
	/// Service to get information about the device that is running the application.
	/// </summary>
	public interface IDeviceService
	{
        /// <summary>
        /// Retrieves the virtual width of the screen for the device.
        /// </summary>
        /// <returns>The virtual width of the screen for the device.</returns>
		int ScreenVirtualWidth { get; }


		/// <summary>
		/// Retrieve the physical width of the screen for the device.
		/// </summary>
		/// <returns>The physical width of the screen for the device.</returns>
		int ScreenPhysicalWidth { get; }


		/// <summary>
		/// Retrieves the scale factor used for rendering elements on the screen.
		/// </summary>
		/// <returns>The scale factor</returns>
		float ScreenScale { get; }

        /// <summary>
        /// Mobile operating system, typically iOS or Android
        /// </summary>
        string OperatingSystem { get; }

		/// <summary>
		/// Exposed as a string, alongside OperatingSystem.
		/// </summary>
		string ApplicationName { get; }
        
        /// <summary>
		/// Firebase Cloud Messaging (FCM) token
		/// </summary>
        string FCMToken { get; }

		/// <summary>
		/// The bool reports whether the URL was opened.
		/// </summary>
		Task<bool> OpenUrlAsync(string url);

		/// <summary>
		/// Retrieves the current language information based on the device's locale.
		/// </summary>
		/// <returns>A CultureInfo object representing the language information.</returns>
		CultureInfo GetLanguage();


		/// <summary>
		/// Set the top bar color of the app to the given color.
		/// </summary>
		/// <param name="color">The color to set the top bar to.</param>
		void SetTopBarColor(string color);


		/// <summary>
		/// Checks if the screen reader is active on the device.
		/// </summary>
		/// <returns>True if the screen reader is active, otherwise false.</returns>
		bool IsScreenReaderActive();


		/// <summary>
		/// testMode is passed straight through to the review request.
		/// </summary>
		Task<bool> RequestReview(bool testMode);
	}
}
