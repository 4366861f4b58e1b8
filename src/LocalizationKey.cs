using System;
public class LocalizationKey
{
	string _key;

	public LocalizationKey(string key)
	{
		if(!String.IsNullOrEmpty(key)){
			_key = key.ToLower();
		}else{
			_key = String.Empty;
		}
	}

	public override string ToString()
	{
		return _key;
	}

	public static implicit operator LocalizationKey(string key)
	{
		return new LocalizationKey(key);
	}

	public static implicit operator string(LocalizationKey key)
	{
		return key.ToString();
	}
}
