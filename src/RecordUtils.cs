/*
 * Fills in fallbacks for record fields that may be missing and turns values into the form records
 * store. Each nullable overload returns the value when present, and otherwise logs a warning and
 * returns the default. The string and TTDateTime overloads warn only when the default is non-null.
 * The Serialize overloads map a null TTDateTime to null and a null list to an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RecordUtils
{
    public static bool GetValueOrDefault(bool? n, bool defaultValue)
    {
        if (n == null)
        {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }

        return n.GetValueOrDefault(defaultValue);
    }

    public static int GetValueOrDefault(int? n, int defaultValue)
    {
        if (n == null)
        {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }

        return n.GetValueOrDefault(defaultValue);
    }

    public static uint GetValueOrDefault(uint? n, uint defaultValue)
    {
        if (n == null)
        {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }

        return n.GetValueOrDefault(defaultValue);
    }

    public static float GetValueOrDefault(float? n, float defaultValue)
    {
        if (n == null)
        {
            Logger.Warning("Detected missing value, using override: " + defaultValue);
        }

        return n.GetValueOrDefault(defaultValue);
    }

    /// <summary>
    /// Only null counts as missing here, so an empty string is returned unchanged. If both
    /// arguments are null, null comes back without a warning.
    /// </summary>
    public static string GetValueOrDefault(string n, string defaultValue)
    {
        if (n == null)
        {
            if (defaultValue != null)
            {
                Logger.Warning("Detected missing value, using override: " + defaultValue);
            }

            return defaultValue;
        }

        return n;
    }

    public static TTDateTime GetValueOrDefault(string n, TTDateTime defaultValue)
    {
        if (n == null)
        {
            if (defaultValue != null)
            {
                Logger.Warning("Detected missing value, using override: " + defaultValue.ToString());
            }

            return defaultValue;
        }

        TTDateTime parsed;
        // Text that fails to parse falls back to the default silently, without the warning given
        // for a missing value.
        if (TTDateTime.TryParse(n, out parsed))
        {
            return parsed;
        }

        // Came out bad, just use the default
        return defaultValue;
    }

    public static string Serialize(TTDateTime dt)
    {
        if (dt == null)
        {
            return null;
        }

        // The text is in the "u" pattern, which GetValueOrDefault parses back, but fractions of a
        // second are lost on the way.
        return dt.ToString();
    }

    public static List<string> Serialize(List<string> list)
    {
        if (list == null)
        {
            // A non-null list is handed back as the same instance, so the caller and the record
            // share it.
            return new List<string>();
        }

        return list;
    }
}
