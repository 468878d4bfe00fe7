/*
 * Stored booking record with audit fields: creation and modification times and who made them. It
 * also holds ids, airport code and booking reference, an amount, and a period with offsets, tied
 * to a subject Guid.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class PostedBooking
    {
        public DateTimeOffset LastModified { get; set; }

        /// <summary>
        /// LastModifiedBy is a Guid while CreatedBy is a string, so the two identify users in
        /// different forms.
        /// </summary>
        public Guid LastModifiedBy { get; set; }

        public DateTimeOffset Created { get; set; }

        public string CreatedBy { get; set; }

        public string Id { get; set; }

        public Guid Guid { get; set; }

        public string Iata { get; set; }

        public string BookingReferanse { get; set; }

        public string Beskrivelse { get; set; }

        public double Pris { get; set; }

        public DateTimeOffset Fra { get; set; }

        public DateTimeOffset Til { get; set; }

        public Guid SubjectId { get; set; }
    }
}
