using System;
using System.Collections.Generic;

namespace IxdaLix.Services.Models
{
	/// <summary>
	/// The journey planner's answer: the query's result sits under "data".
	/// </summary>
	public class EnTurResponse<T>
	{
		public T Data { get; set; }
	}

	/// <summary>
	/// data of EnTurHelper.GetRouteQuery.
	/// </summary>
	public class TripResponse
	{
		public Trip Trip { get; set; }
	}

	public class Trip
	{
		public List<TripPattern> TripPatterns { get; set; }
	}

	/// <summary>
	/// data of EnTurHelper.GetStationBoardQuery.
	/// </summary>
	public class StationBoardResponse
	{
		public StopPlace StopPlace { get; set; }
	}

	public class StopPlace
	{
		public string Name { get; set; }
		public List<EstimatedCall> EstimatedCalls { get; set; }
	}

	public class EstimatedCall
	{
		public DateTime ExpectedDepartureTime { get; set; }
		public DestinationDisplay DestinationDisplay { get; set; }
		public ServiceJourney ServiceJourney { get; set; }
	}

	public class DestinationDisplay
	{
		public string FrontText { get; set; }
	}

	public class ServiceJourney
	{
		public JourneyPattern JourneyPattern { get; set; }
	}

	public class JourneyPattern
	{
		public Line Line { get; set; }
	}
}
