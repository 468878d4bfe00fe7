/*
 * Exception that carries a StatusMessage text besides the base message.
 */
using System;

namespace IxdaLix.Services.Models
{
	public class PushNotificationSubscriptionException : Exception
	{
		public string StatusMessage {get; set;}
	}
	
}
