/*
 * Names a parking booking to cancel by its Guid string and airport code.
 */
using System;

namespace IxdaLix.Services.Models
{
    public class CancelParkingDTO
    {
        public string Guid { get; set; }

        public string Iata { get; set; }
    }
}
