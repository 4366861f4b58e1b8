/*
 * Wraps text that has already been localized, such as the result of iLoc.T, keeping it distinct
 * from keys. The casing methods and + return new wrappers, and the type converts implicitly to
 * string. LocalizedStringConverter, attached by the attribute, writes it as a plain JSON string
 * and reads it back only from a string token.
 */
using System;
using Newtonsoft.Json;

[JsonConverter(typeof(LocalizedStringConverter))]
public class LocalizedString
{
	string _localizedString;

	public LocalizedString(string localizedString)
	{
		_localizedString = localizedString;
	}

	public override string ToString()
	{
		return _localizedString;
	}

	public LocalizedString ToUpper()
	{
		return new LocalizedString(_localizedString.ToUpper());
	}

	public LocalizedString ToLower()
	{
		return new LocalizedString(_localizedString.ToLower());
	}

	public static implicit operator string(LocalizedString ls)
	{
		return ls.ToString();
	}

	public static LocalizedString operator +(LocalizedString lhs, object rhs) 
	{
        return new LocalizedString(lhs.ToString() + rhs.ToString());
    }
};

public class LocalizedStringConverter : JsonConverter
{
	
	public LocalizedStringConverter()
	{
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(value.ToString());
	}
	
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		// Any other token, including null, raises JsonSerializationException.
		if (reader.TokenType != JsonToken.String)
			throw new JsonSerializationException();
		
		string localizedString = serializer.Deserialize<string>(reader);
		return new LocalizedString(localizedString);
	}

	public override bool CanConvert(Type objectType)
	{
		if (objectType == typeof(LocalizedString))
			return true;
		
		return false;
	}
}
