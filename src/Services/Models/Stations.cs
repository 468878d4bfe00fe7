using System.Collections.Generic;
using IxdaLix.Services.Enums;

namespace IxdaLix.Services.Models
{
	/// <summary>
	/// The stop search answer (GeoJSON features of the geocoder).
	/// </summary>
	public class Stations
	{
		public List<StationFeature> Features { get; set; }
	}

	public class StationFeature
	{
		public StationGeometry Geometry { get; set; }
		public StationProperties Properties { get; set; }
	}

	/// <summary>
	/// Coordinates are GeoJSON order: longitude first, then latitude.
	/// </summary>
	public class StationGeometry
	{
		public List<double> Coordinates { get; set; }
	}

	public class StationProperties
	{
		public string Id { get; set; }
		public string Label { get; set; }
		public List<Category> Category { get; set; }
	}
}
