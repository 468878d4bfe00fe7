/*
 * Describes offers as plain property objects, grouped into Departure and Arrival lists, each with
 * a cover, tags, metadata, an action and content blocks. Most metadata fields are nullable, so an
 * absent value stays null rather than defaulting. TagTypeEnumConverter, a Newtonsoft.Json
 * converter, reads tag types from strings and falls back to TagType.OTHER on any name it cannot
 * parse.
 */
using System;
using System.Collections.Generic;
using IxdaLix.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxdaLix.Services.Models
{
	public class Offer
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public Cover Cover { get; set; }
		public string Description { get; set; }
		public List<Tag> Labels { get; set; }
		public Meta Meta { get; set; }
		public OfferAction Action { get; set; }
		public List<Content> Content { get; set; }
		public string Layout { get; set; }
		/// <summary>
		/// Non-nullable, so an offer that never sets these reads as false.
		/// </summary>
		public bool Handpicked { get; set; }
		public bool Published { get; set; }
	}

	public class Offers
	{
		public List<Offer> Departure { get; set; }
		public List<Offer> Arrival { get; set; }
	}

	public class Cover
	{
		public string Size { get; set; }
		public string Src { get; set; }
	}

	public class Tag
	{
		public string Text { get; set; }
		public TagType Type { get; set; }
	}

	public class OfferLocation
	{
		public string Label { get; set; }
		/// <summary>
		/// Typed as object, so it can hold any value; readers must check its runtime type.
		/// </summary>
		public object Name { get; set; }
		public LocationType? Type { get; set; }
		public Proximity? Proximity { get; set; }
		public bool? International { get; set; }
		public Direction? Direction { get; set; }
		public string Airport { get; set; }
	}

	public class Expiration
	{
		public DateTime? To { get; set; }
		public DateTime? From { get; set; }
	}
	
	public class Meta
	{
		public double? BaseRelevance { get; set; }
		public string Duration { get; set; }
		public OfferLocation Location { get; set; }
		public Expiration Expiration { get; set; }
		public Direction? Direction { get; set; }
		public bool? International { get; set; }
		public bool? Shopping { get; set; }
		public bool? Eatery { get; set; }
		public bool? Companion { get; set; }
		public bool? Bar { get; set; }
		public bool? Children { get; set; }
		public bool? WorkFriendly { get; set; }
	}

	public class Categories
	{
		public bool? Shopping { get; set; }
		public bool? Eatery { get; set; }
		public bool? Bar { get; set; }
	}

	public class OfferAction
	{
		public string Label { get; set; }
		public string Type { get; set; }
		public string Href { get; set; }
	}
	
	public class Content
	{
		public string Description { get; set; }
		public string Location { get; set; }
	}

	public class TagTypeEnumConverter : StringEnumConverter
	{
		/// <summary>
		/// String tokens parse case-insensitively into TagType whatever objectType is; other tokens
		/// go to the StringEnumConverter base.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			if (reader.TokenType != JsonToken.String) return base.ReadJson(reader, objectType, existingValue, serializer);
			object result;
			try
			{
				result = Enum.Parse(typeof(TagType), reader.Value.ToString(), true);
			}
			catch (Exception)
			{
				// Any parse failure, such as an unrecognised name, yields OTHER instead of failing
				// the whole read.
				result = TagType.OTHER;
			}

			return result;
		}
	}
}
