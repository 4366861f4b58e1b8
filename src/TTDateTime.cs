/*
 * Wraps a DateTime held in UTC and makes every change return a new instance. The private _dt is
 * assigned only in constructors. Equality, hashing, ordering and subtraction all work on that one
 * field. Its text form is the "u" pattern, which the JSON converter writes and reads back through
 * TryParse, dropping fractions of a second. Now reads UnbiasedTime during play and the system UTC
 * clock otherwise.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

// In order to store date/time in records for serialization into the database, we store the
// underlying dotnet DateTime object as a property of our DateTime.  Because we are dealing
// with UTC times only, there is really no reason to store a timezone.  Even though we're using
// .net 2.0 and unity, this plugin should be future proof for timezone support later because
// the internal representation is stored as UTC.
[JsonConverter(typeof(TTDateTimeConverter))]
public class TTDateTime
{
    // Constructors
    public TTDateTime()
    {
        // A bare DateTime has Unspecified kind, which ToUniversalTime treats as local time, so the
        // stored value depends on the machine's time zone.
        _dt = new DateTime().ToUniversalTime();
    }

    public TTDateTime(DateTime dt)
    {
        // Utc values are kept as they are, while Local and Unspecified values are shifted. For
        // example, an Unspecified 12:00 on a UTC+2 machine is stored as 10:00 UTC.
        _dt = dt.ToUniversalTime();
    }

    public TTDateTime(int year, int month, int day)
    {
        // Built directly with Utc kind at midnight, so no time-zone shift applies.
        _dt = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
    }

    public static TTDateTime Now
    {
        get
        {
            if (Application.isPlaying)
            {
                return new TTDateTime(UnbiasedTime.Instance.Now());
            }
            else
            {
                return new TTDateTime(DateTime.UtcNow);
            }
        }
    }

    public static TTDateTime MinValue
    {
        get { return new TTDateTime(DateTime.MinValue); }
    }

    public static TTDateTime MaxValue
    {
        get { return new TTDateTime(DateTime.MaxValue); }
    }

    public static TTDateTime Yesterday
    {
        get
        {
            // Subtracts 23 hours 50 minutes from local time, not a full day. At 12:00 local time
            // it yields 12:10 local on the previous day, which the constructor then converts to
            // UTC.
            var withoutHours = System.DateTime.Now.Subtract(new System.TimeSpan(23, 50, 0));

            return new TTDateTime(withoutHours);
        }
    }

    public long UnixTime
    {
        get
        {
            // The cast truncates toward zero, so fractional seconds are dropped and instants
            // before the epoch give negative values.
            return (long)(_dt - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    public static TTDateTime FromUnixTime(long secondsSinceEpoch)
    {
        // The DateTime converts implicitly to TTDateTime here; for example, an input of 86400
        // gives midnight one day after the epoch.
        TTDateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return epoch.AddSeconds(secondsSinceEpoch);
    }

    public int Year
    {
        get { return _dt.Year; }
    }

    public int Month
    {
        get { return _dt.Month; }
    }

    public int Day
    {
        get { return _dt.Day; }
    }

    public int Hour
    {
        get { return _dt.Hour; }
    }

    public override bool Equals(System.Object other)
    {
        // If parameter is null return false.
        if ((object)other == null)
        {
            return false;
        }

        if (object.ReferenceEquals(this, other))
        {
            return true;
        }

        // An exact type match is required, so an instance of a subclass never equals a TTDateTime.
        if (GetType() != other.GetType())
        {
            return false;
        }

        TTDateTime otherTimeDate = (TTDateTime)other;
        return _dt.Equals(otherTimeDate._dt);
    }

    public override int GetHashCode()
    {
        // Uses the same field as Equals, which keeps equal instances hashing alike.
        return _dt.GetHashCode();
    }

    public override string ToString()
    {
        // The "u" pattern prints year-month-day, hour:minute:second and a trailing Z, without
        // converting the time. That is correct only because _dt is already UTC.
        return _dt.ToString("u");
    }

    public string ToShortDateString()
    {
        // Follows the current culture, so this is for display and not for TryParse.
        return _dt.ToShortDateString();
    }

    public static TTDateTime Parse(string s)
    {
        // Throws on text it cannot read. Text with a Z suffix comes back as local time, and the
        // constructor shifts it back to UTC.
        return new TTDateTime(DateTime.Parse(s));
    }

    public static bool TryParse(string s, out TTDateTime ttdt)
    {
        DateTime dt;
        bool ok = DateTime.TryParse(s, out dt);
        if (ok)
        {
            ttdt = new TTDateTime(dt);
        }
        else
        {
            // On failure the out value is null, which callers such as the JSON converter pass on
            // unchanged.
            ttdt = null;
        }

        return ok;
    }

    public TTDateTime AddHours(double hours)
    {
        return new TTDateTime(_dt.AddHours(hours));
    }

    public TTDateTime AddMinutes(double minutes)
    {
        return new TTDateTime(_dt.AddMinutes(minutes));
    }

    public TTDateTime AddSeconds(double seconds)
    {
        return new TTDateTime(_dt.AddSeconds(seconds));
    }

    public bool IsNearlyEqualTo(TTDateTime other, double marginSeconds = 1)
    {
        // The margin is inclusive and other must be non-null; for example, two instants 0.8 s
        // apart with the default margin of 1 give true.
        return Math.Abs((this - other).TotalSeconds) <= marginSeconds;
    }

    // Implicit cast constructors always operate on UTC time, since we don't know the source
    public static implicit operator TTDateTime(DateTime dt)
    {
        return new TTDateTime(dt);
    }

    public static implicit operator DateTime(TTDateTime ttdt)
    {
        // Rebuilt field by field with Utc kind, so anything finer than a millisecond is dropped;
        // ttdt must be non-null.
        return new DateTime(ttdt._dt.Year, ttdt._dt.Month, ttdt._dt.Day, ttdt._dt.Hour, ttdt._dt.Minute, ttdt._dt.Second, ttdt._dt.Millisecond, DateTimeKind.Utc);
    }

    public static TimeSpan operator -(TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt - rhs._dt;
    }

    public static TTDateTime operator +(TTDateTime lhs, TimeSpan rhs)
    {
        return new TTDateTime(lhs._dt + rhs);
    }

    public static bool operator ==(TTDateTime lhs, TTDateTime rhs)
    {
        // The object casts and ReferenceEquals keep this operator from calling itself. Two nulls
        // compare equal, and exactly one null compares unequal.
        if (object.ReferenceEquals(lhs, rhs))
        {
            return true;
        }

        if (((object)lhs == null) || ((object)rhs == null))
        {
            return false;
        }

        return lhs._dt == rhs._dt;
    }

    public static bool operator !=(TTDateTime lhs, TTDateTime rhs)
    {
        return !(lhs == rhs);
    }

    public static bool operator <(TTDateTime lhs, TTDateTime rhs)
    {
        // Unlike ==, the ordering operators read both fields directly, so a null operand throws.
        return lhs._dt < rhs._dt;
    }

    public static bool operator >(TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt > rhs._dt;
    }

    public static bool operator <=(TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt <= rhs._dt;
    }

    public static bool operator >=(TTDateTime lhs, TTDateTime rhs)
    {
        return lhs._dt >= rhs._dt;
    }

    private DateTime _dt;
}

public class TTDateTimeConverter : JsonConverter
{
    public TTDateTimeConverter() : base() { }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Writes the "u" text from ToString.
        writer.WriteValue(value.ToString());
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        TTDateTime timestamp;
        switch (reader.TokenType)
        {
            case JsonToken.String:
                var rawString = serializer.Deserialize<string>(reader);
                // A string that does not parse yields null rather than an error.
                TTDateTime.TryParse(rawString, out timestamp);
                break;
            case JsonToken.Null:
                timestamp = null;
                break;
            default:
                // Any token other than a string or null, such as a number, fails deserialization.
                throw new JsonSerializationException();
        }

        return timestamp;
    }

    public override bool CanConvert(Type objectType)
    {
        if (objectType == typeof(TTDateTime))
        {
            return true;
        }

        return false;
    }
}
