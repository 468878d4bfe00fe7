using System;
using System.Collections.Generic;
using IxdaLix.Services.Enums;

namespace IxdaLix.Services.Models
{
	/// <summary>
	/// One trip suggestion from the journey planner (tripPatterns in EnTurHelper.GetRouteQuery).
	/// </summary>
	public class TripPattern
	{
		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
		public List<Leg> Legs { get; set; }
	}

	/// <summary>
	/// One leg of a trip pattern: a walk or a ride on one line.
	/// </summary>
	public class Leg
	{
		public bool Realtime { get; set; }
		public DateTime AimedStartTime { get; set; }
		public DateTime ExpectedStartTime { get; set; }
		public DateTime AimedEndTime { get; set; }
		public DateTime ExpectedEndTime { get; set; }
		public Mode Mode { get; set; }
		public double Distance { get; set; }
		public List<IntermediateQuay> IntermediateQuays { get; set; }
		public List<Situation> Situations { get; set; }
		public Place FromPlace { get; set; }
		public Place ToPlace { get; set; }
		public Line Line { get; set; }
	}

	public class Place
	{
		public string Name { get; set; }
		public float Latitude { get; set; }
		public float Longitude { get; set; }
	}
}
