/*
 * Event data that carries the single Consent object an event concerns.
 */
using System;using IxdaLix.Services.Models;

namespace IxdaLix.Events
{
    public class ConsentEventArgs : EventArgs
    {
        public Consent Consent { get; set; }
    }
}
