/*
 * Formats a duration as space-separated day, hour, minute and second parts, skipping parts that
 * are zero. Fractional seconds are dropped, and any span under one second, negative ones included,
 * gives a fixed phrase.
 */
using System;

namespace RENNOTIA.Core
{
    public static class SgTime
    {
        public static string PrettyPrint( TimeSpan timeSpan )
        {
            if ( timeSpan.TotalSeconds < 1 )
            {
                return "less than a second";
            }

            var sb = new System.Text.StringBuilder();
            if ( timeSpan.Days > 0 )
            {
                sb.AppendFormat( "{0}d " , timeSpan.Days );
            }

            if ( timeSpan.Hours > 0 )
            {
                sb.AppendFormat( "{0}h " , timeSpan.Hours );
            }

            if ( timeSpan.Minutes > 0 )
            {
                sb.AppendFormat( "{0}m " , timeSpan.Minutes );
            }

            // For 3661 seconds the result is "1h 1m 1s". With zero seconds, for example 60, the
            // result keeps a trailing space: "1m ".
            if ( timeSpan.Seconds > 0 )
            {
                sb.AppendFormat( "{0}s" , timeSpan.Seconds );
            }

            return sb.ToString();
        }

        public static string PrettyPrint( double timeInSeconds )
        {
            return PrettyPrint( TimeSpan.FromSeconds( timeInSeconds ) );
        }
    }
}
