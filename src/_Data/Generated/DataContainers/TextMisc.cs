/*
 * Holds the TextMiscRow entries behind one shared instance and looks rows up by a rowIds value or
 * by its name. The enum value is cast to an int and used as a list index, so the order of Rows
 * must match rowIds.
 */
using System.Collections.Generic;
using System;
using Google2u;
using UnityEngine;

namespace Google2u
{
	public sealed partial class TextMisc : IGoogle2uDB
	{
		public List<TextMiscRow> Rows;

		public static TextMisc Instance 
		{
			get 
			{
				return NestedTextMisc.instance;
			}		
		}

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow retVal = null;
			try
			{
				// Enum.Parse is case-sensitive here. An unknown name throws ArgumentException, and
				// an index past the end throws ArgumentOutOfRangeException, which derives from it,
				// so both cases return null.
				retVal = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException e){}
			return retVal;
		}
		
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow retVal = null;
			try
			{
				retVal = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retVal;
		}
		
		public TextMiscRow GetRow(rowIds in_RowID)
		{
			TextMiscRow retVal = null;
			try
			{
				retVal = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return retVal;
		}
		
		public TextMiscRow GetRow(string in_RowString)
		{
			TextMiscRow retVal = null;
			try
			{
				retVal = Rows[(int)Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException e){}
			return retVal;
		}

		/// <summary>
		/// The static field is created when this nested class is first used through Instance,
		/// giving one shared TextMisc.
		/// </summary>
		private class NestedTextMisc
		{
			// not exposing here. That would be a very bad idea. Use our singleton Instance Property
			internal static readonly TextMisc instance = new TextMisc();
		}
	}
}
