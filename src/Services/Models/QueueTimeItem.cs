/*
 * Turns raw queue time text into display text with localized comparison signs and minute unit.
 */
using IxdaLix.Resources.Strings;

namespace IxdaLix.Services.Models
{
    public class QueueTimeItem
    {
        string _queueTime;

        /// <summary>
        /// Strips the English unit first so the setter can append the localized one: "&amp;gt;10
        /// min" becomes "&amp;gt;10", then the localized more-than sign, 10 and the minute word. A
        /// null argument throws.
        /// </summary>
        public QueueTimeItem(string queueTime)
        {
           QueueTime = queueTime.Replace(" min", string.Empty);                
        }
        
        public string QueueTime 
        { 
            get { return _queueTime; } 
            set
            { 
                // Values with neither sign are shown as they are, and a value with both keeps the
                // greater-than result.
                _queueTime = $"{value} {Strings.Date_Min}";
                if (value.Contains("&lt;"))
                {
                _queueTime = $"{value.Replace("&lt;", Strings.Security_LessThan)} {Strings.Date_Min}"; 
                }
                if(value.Contains("&gt;"))
                {
                _queueTime = $"{value.Replace("&gt;", Strings.Security_MoreThan)} {Strings.Date_Min}"; 
                }
            }
         }
    }
}
