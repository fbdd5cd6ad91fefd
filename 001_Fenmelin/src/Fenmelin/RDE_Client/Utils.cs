using System;
using System.Windows.Forms;

namespace Fenmelin.RDE_Client
{
    public static class Utils
    {
        /// <summary>The day of one picker at the time of day of the other, to the second.</summary>
        public static DateTime GetTime(DateTimePicker date, DateTimePicker time)
        {
            DateTime t = time.Value;
            return date.Value.Date.Add(new TimeSpan(t.Hour, t.Minute, t.Second));
        }
    }
}
