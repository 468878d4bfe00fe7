/*
 * Holders for followed trips: a flight Travel with Added, Deleted and Synced flags, an Entur
 * TripPattern with its query and weight, plus sync error text.
 */
using System;
using IxdaLix.Models;

namespace IxdaLix.Services.Models
{
	public class FollowedFlightTravel
	{
		public Travel Travel { get; set; }
		public bool Added { get; set; }
		public bool Deleted { get; set; }
		public bool Synced { get; set; }
	}

	public class FollowedEnturTravel
	{
		public string Query { get; set; }
		public double Weight { get; set; }
		public TripPattern TripPattern { get; set; }
	}

	public class TravelsSyncedEventArgs : EventArgs
	{
		public string ErrorMessage { get; set; }
	}
}
