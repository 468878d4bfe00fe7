using IxdaLix.AppAnalytics;

namespace IxdaLix.Services
{
	/// <summary>
	/// Handles A/B tests and management of feature flags created in Optimizely
	/// </summary>
	public interface IOptimizelyService
	{
		/// <summary>
		/// Checks one fixed flag, while IsFeatureEnabled takes any feature key.
		/// </summary>
		bool IsWelnovelFeatureOn();

		/// <summary>
		/// Checks if a feature is enabled for A/B testing.
		/// </summary>
		/// <param name="feature">The feature key to check.</param>
		/// <returns>AppFeatureVersion</returns>
		public AppFeatureVersion GetAppFeatureVersion(string feature);

		/// <summary>
		/// Checks if a feature is enabled for A/B testing.
		/// </summary>
		/// <returns>True if the feature id enabled, false otherwise.</returns>
		bool IsFeatureEnabled(string feature);


		/// <summary>
		/// Sets the "loggedIn" user attribute.
		/// </summary>
		/// <param name="loggedIn">Whether the user is logged in or out.</param>
		void SetLoggedInAttribute(string loggedIn);


		/// <summary>
		/// Sets the "iata" user attribute.
		/// </summary>
		/// <param name="iata">The IATA code.</param>
		void SetIataAttribute(string iata);


		/// <summary>
		/// Tracks the event when the QR Scan is opened.
		/// </summary>
		void TrackQRScanOpened();


		/// <summary>
		/// Tracks the event when a QR code is scanned.
		/// </summary>
		void TrackQRScanned();


		/// <summary>
		/// Tracks the event when a QR code is scanned with a valid result.
		/// </summary>
		/// <param name="type">Type of QR code scanned (none, flight, parking).</param>
		void TrackQRScannedResult(string type);


		/// <summary>
		/// Tracks the event when a flight is followed from the QR scanner.
		/// </summary>
		void TrackQRFollowed();
	}
}
