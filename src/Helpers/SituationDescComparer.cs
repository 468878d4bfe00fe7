using System.Collections.Generic;
using System.Linq;
using IxdaLix.Services.Models;

namespace IxdaLix.Helpers
{
	/// <summary>
	/// Two notices are the same when their description texts are the same, in order.
	/// </summary>
	public class SituationDescComparer : IEqualityComparer<Situation>
	{
		public bool Equals(Situation x, Situation y)
		{
			if (ReferenceEquals(x, y)) return true;
			if (x is null || y is null) return false;
			return Texts(x).SequenceEqual(Texts(y));
		}

		public int GetHashCode(Situation obj)
		{
			return string.Join("\n", Texts(obj)).GetHashCode();
		}

		private static IEnumerable<string> Texts(Situation situation)
		{
			return (situation.Description ?? new List<MultilingualString>()).Select(d => d.Value);
		}
	}
}
