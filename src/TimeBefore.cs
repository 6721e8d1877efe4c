/*
 * A reminder lead time made of a count and a unit of minutes, hours or days. Parse turns typed
 * text into one, ToString gives the display form, and ToTimeSpan gives the span subtracted from an
 * event time.
 */
using System;
using System.Text.RegularExpressions;

namespace myreminders
{
    // enum for time units
    public	enum TimeUnit : short { Minute, Hour, Day }

	public class TimeBefore
	{

		
        //static method to parse a TimeBefore object from a string
        public static TimeBefore Parse( string tbText )
        {
            // Accepts a count without leading zeros, optional spaces and a unit written as any
            // listed prefix in any case, e.g. "10min", "2 Hours" or "1 d". "0 m" and "05 m" do not
            // match.
            Regex tbReg = new Regex( @"^([1-9][0-9]*)( *)(m|mi|min|mins|minu|minut|minute|minutes|h|hr|hrs|ho|hou|hour|hours|d|da|day|days)( *)$", RegexOptions.IgnoreCase );
            try {
                if( tbReg.IsMatch( tbText ) )
                {
                    Regex nReg = new Regex( @"^([1-9][0-9]*)", RegexOptions.IgnoreCase );
                    short n = short.Parse( nReg.Match( tbText ).Value );
                    Regex tUnReg = new Regex( @"(m|mi|min|mins|minu|minut|minute|minutes|h|hr|hrs|ho|hou|hour|hours|d|da|day|days)", RegexOptions.IgnoreCase );
                    string sunit = tUnReg.Match( tbText ).Value.ToLower();
                    TimeUnit tu;
                    // Only the first letter of the unit decides: m means minutes, h means hours,
                    // anything else means days.
                    if( sunit[0]== 'm'  || sunit[0]== 'M' ) tu = TimeUnit.Minute;
                    else if( sunit[0]== 'h'  || sunit[0]== 'H' ) tu = TimeUnit.Hour;
                    else tu = TimeUnit.Day;
                    return new TimeBefore( n, tu );
                }
                else
                    throw new Exception( "Parsing combobox string: error" );
            }
            catch {
                // Every failure gives 0 minutes: a non-matching string, null, or a count too big
                // for short such as "40000 m". Callers can detect it because a parsed count is
                // always at least 1.
                return new TimeBefore( 0, TimeUnit.Minute );
            }
        }

        public short getX()
        {
            return n;
        }
        public string getUnit()
        {
            switch(unitcode)
            {
                case TimeUnit.Minute: return "minutes";
                case TimeUnit.Hour: return "hours";
                case TimeUnit.Day: return "days";
                default: return "days";
            }
        }

        private short		n;
        private string		unit;
        private TimeUnit	unitcode;

		// constructor with number and unit
		public TimeBefore( short n, TimeUnit unitcode )
		{
			this.n = n;
			this.unitcode = unitcode;

			switch( unitcode )
			{
				case TimeUnit.Minute:
					unit = "minute";
					break;
				case TimeUnit.Hour:
					unit = "hour";
					break;
				case TimeUnit.Day:
					unit = "day";
					break;
				default:
					throw new Exception( "Invalid Time Unit code used" );
			}
		}

        public override string ToString()
		{
			// The plural "s" is dropped only for 1, e.g. "1 hour", "5 hours", "0 minutes".
			return ( n + " " + unit + ( n == 1 ? "" : "s" ) );
		}

		public TimeSpan ToTimeSpan()
		{
			switch( unit )
			{
				case "minute":
					return new TimeSpan( 0, n, 0 );
				case "hour":
					return new TimeSpan( n, 0, 0 );
				case "day":
					return new TimeSpan( n, 0, 0, 0, 0 );
			}
			return TimeSpan.Zero;
		}


		public TimeBefore Clone()
		{
			return new TimeBefore( n, unitcode );
		}
    }
}
