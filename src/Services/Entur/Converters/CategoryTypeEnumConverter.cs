using System;
using System.Linq;
using IxdaLix.Services.Enums;
using Newtonsoft.Json;

namespace IxdaLix.Services.Entur.Converters
{
	/// <summary>
	/// Reads and writes the stop search's category texts ("onstreetBus", "GroupOfStopPlaces",
	/// "sports_centre", ...) as Category. A text matches a member by name, ignoring case; a text
	/// with no member reads as Category.Places, which shows no icon.
	/// </summary>
	public class CategoryTypeEnumConverter : JsonConverter<Category>
	{
		public override Category ReadJson(JsonReader reader, Type objectType, Category existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			var text = reader.Value?.ToString();
			return Enum.TryParse(text, true, out Category category) && !int.TryParse(text, out _) ? category : Category.Places;
		}

		public override void WriteJson(JsonWriter writer, Category value, JsonSerializer serializer)
		{
			writer.WriteValue(ToText(value));
		}

		private static string ToText(Category value)
		{
			switch (value)
			{
				case Category.GroupOfStopPlaces:
				case Category.Vegadresse:
					return value.ToString();
				default:
					var name = value.ToString();
					return char.ToLowerInvariant(name[0]) + name.Substring(1);
			}
		}
	}
}
