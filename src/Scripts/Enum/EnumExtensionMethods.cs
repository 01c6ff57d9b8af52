/*
 * Checks enum flags by comparing their unsigned 64-bit values.
 */
using System;

public static class EnumExtensionMethods
{
	public static bool HasFlag(this Enum keys, Enum flag)
	{
		UInt64 keysUnsigned = Convert.ToUInt64(keys);
		UInt64 flagUnsigned = Convert.ToUInt64(flag);
		// For example, keys 6 and flag 4 give 6 & 4 = 4, which is true, and a zero flag always
		// returns true.
		return (keysUnsigned & flagUnsigned) == flagUnsigned;
	}
}
