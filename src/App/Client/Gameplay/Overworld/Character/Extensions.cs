using System;

public static class Extensions
{
	public static bool AlmostEquals(this float _a, float _b, float _precision)
	{
		return Math.Abs(_a - _b) <= _precision;
	}
}
