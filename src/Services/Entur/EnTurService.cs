using IxdaLix.Helpers;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Services.Entur
{
	/// <summary>
	/// The public transport planner: the journey planner takes the GraphQL text EnTurHelper builds
	/// (posted as {"query": text}) and answers {"data": ...}; the stop search (geocoder) answers
	/// GeoJSON features for a text.
	/// </summary>
	public class EnTurService : BaseRestService, IEnTurService
	{
		private const string journeyPlannerUrl = "https://api.entur.example/journey-planner/v3/graphql";
		private const string geocoderUrl = "https://api.entur.example/geocoder/v1/autocomplete";

		public async Task<T> Query<T>(string query)
		{
			var response = await PostDataAsync<EnTurResponse<T>>(journeyPlannerUrl, new { query });
			return response is null ? default : response.Data;
		}

		public async Task<Stations> GetStations(string place)
		{
			return await GetJsonAsync<Stations>($"{geocoderUrl}?text={Uri.EscapeDataString(place)}&lang={LanguageHelper.CurrentLanguage()}");
		}

		/// <summary>
		/// Runs each saved trip's query again and takes the trip that starts when the saved one did;
		/// a saved trip with no such trip in the new answer is kept as it was.
		/// </summary>
		public async Task<List<PublicTransportTripViewModel>> UpdatedRoutes()
		{
			var routes = new List<PublicTransportTripViewModel>();
			foreach (var saved in Settings.SavedEnturTravels)
			{
				var response = await Query<TripResponse>(saved.Query);
				var pattern = response?.Trip?.TripPatterns?.FirstOrDefault(p => p.StartTime == saved.TravelDate);
				routes.Add(pattern is null ? saved : new PublicTransportTripViewModel(pattern) { Query = saved.Query, Weight = saved.Weight });
			}
			return routes;
		}
	}
}
