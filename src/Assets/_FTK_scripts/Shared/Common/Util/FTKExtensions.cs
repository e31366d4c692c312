using System.Collections.Generic;
using Google2u;

public static class FTKExtensions
{
	public static void Shuffle<T>(this IList<T> _list, FTKRandom _random = null)
	{
		FTKUtil.Shuffle(_list, _random);
	}

	public static List<T> ArrayToList<T>(this T[] _array)
	{
		return FTKUtil.ArrayToList(_array);
	}

	public static int RoundToInt(this float _value)
	{
		return FTKUtil.RoundToInt(_value);
	}

	public static bool IsNotNullOrEmpty(this string _s)
	{
		return !string.IsNullOrEmpty(_s);
	}

	public static string Localized<T>(this string _s) where T : IGoogle2uDB
	{
		return FTKHub.Localized<T>(_s);
	}
}
