/*
 * Holds one information post for an airport: title, description, optional link and image, and a
 * publish time with its offset.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.Services.Models
{
    public class Information
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Iata { get; set; }

        public Uri Link { get; set; }

        public DateTimeOffset Published { get; set; }

        public string ImageUrl { get; set; }
    }
}
