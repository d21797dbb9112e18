using System;

public class EnumUtil
{
	/// <summary>
	/// Turns a stored int back into the enum value with that number.
	/// </summary>
	public static U GetEnumFor<U>(int value)
	{
		return (U)Enum.ToObject(typeof(U), value);
	}
}
