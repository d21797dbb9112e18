using System;
using System.Globalization;

/// <summary>
/// Turns a value parsed from JSON (long, double, bool or string) into the asked type.
/// </summary>
public static class NumberConverter
{
	/// <summary>
	/// The converted value, boxed as exactly that type (enums by name or number), or null when the
	/// value is null or does not convert.
	/// </summary>
	public static object Convert(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
		{
			return value;
		}
		try
		{
			if (type.IsEnum)
			{
				string name = value as string;
				return name != null ? Enum.Parse(type, name, true) : Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		catch (Exception e)
		{
			if (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
			{
				return null;
			}
			throw;
		}
	}
}
