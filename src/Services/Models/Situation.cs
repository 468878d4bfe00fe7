using System.Collections.Generic;
using IxdaLix.Services.Enums;

namespace IxdaLix.Services.Models
{
	/// <summary>
	/// A notice (deviation) on a leg; each text comes in one or more languages.
	/// </summary>
	public class Situation
	{
		public List<MultilingualString> Summary { get; set; }
		public List<MultilingualString> Description { get; set; }
		public List<MultilingualString> Advice { get; set; }
		public ReportType ReportType { get; set; }
	}

	/// <summary>
	/// Language is a code such as "no" or "en"; it may be missing.
	/// </summary>
	public class MultilingualString
	{
		public string Value { get; set; }
		public string Language { get; set; }
	}
}
