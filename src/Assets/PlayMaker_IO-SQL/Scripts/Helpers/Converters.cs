/*
 * Null-tolerant conversions for values read from a database; each logs a warning and returns a
 * fallback instead of throwing.
 */
using System;
using UnityEngine;

namespace VELRALIA
{
	public class Converters
	{
		/// <summary>
		/// Null input gives null, and a failed conversion also gives null.
		/// </summary>
		public static string ConvertToString(object pValue)
		{
			string result = null;
			if (pValue != null)
			{
				Type type = pValue.GetType();
				try
				{
					result = Convert.ToString(pValue);
				}
				catch (global::System.Exception arg)
				{
					Debug.LogWarning("[VELRALIA.Helpers.ConvertToString] Could not convert object: " + pValue + ": " + arg.Message);
				}
			}
			return result;
		}

		public static string ConvertToString(DateTime pValue)
		{
			string result = null;
			try
			{
				// DML.DateTimeFormat is used as a composite format, so it must reference the date
				// as {0}.
				result = string.Format(DML.DateTimeFormat, pValue);
			}
			catch (global::System.Exception arg)
			{
				Debug.LogWarning("[VELRALIA.Helpers.ConvertToString] Could not convert DateTime: " + pValue + ": " + arg.Message);
			}
			return result;
		}

		public static DateTime ConvertToDateTime(object pValue)
		{
			// DateTime.Now is the fallback for null, for any type other than DateTime or string,
			// and for unparsable strings, so callers cannot tell these apart from a real value.
			DateTime result = DateTime.Now;
			if (pValue != null)
			{
				Type type = pValue.GetType();
				if (type == typeof(DateTime))
				{
					result = (DateTime)pValue;
				}
				else if (type == typeof(string))
				{
					try
					{
						result = Convert.ToDateTime(Convert.ToString(pValue));
					}
					catch (Exception arg)
					{
						Debug.LogWarning("[VELRALIA.Helpers.ConvertToDateTime] Could not convert object: " + pValue + ": " + arg.Message);
					}
				}
			}
			return result;
		}

		public static int? ConvertToInt(object pValue)
		{
			int? result = null;
			Type type = (pValue != null) ? pValue.GetType() : null;
			if (pValue != null && type != typeof(DBNull))
			{
				try
				{
					// Convert.ToInt32 rounds non-integral numbers to even, so 2.5 gives 2 and 3.5
					// gives 4. It throws on a string like "2.5" and on values out of int range,
					// which yield null.
					result = new int?(Convert.ToInt32(pValue));
				}
				catch (Exception arg)
				{
					Debug.LogWarning("[VELRALIA.Helpers.ConvertToInt] Could not convert object: " + pValue + " of type '" + type.Name + "': " + arg);
				}
			}
			return result;
		}

		public static bool ConvertToBool(object pValue)
		{
			bool result = false;
			Type type = (pValue != null) ? pValue.GetType() : null;
			if (pValue != null && type != typeof(DBNull))
			{
				try
				{
					// Numbers convert with nonzero as true. Strings must read "true" or "false",
					// ignoring case, so "1" fails and yields false.
					result = Convert.ToBoolean(pValue);
				}
				catch (Exception arg)
				{
					Debug.LogWarning("[VELRALIA.Helpers.ConvertToBool] Could not convert object: " + pValue + " of type '" + type.Name + "': " + arg);
				}
			}
			return result;
		}
	}
}
