/*
 * Holds one row of menu text in ten languages and returns any of them by column position or by
 * language key. The constructor trims every language argument and stores it. Position lookups and
 * key lookups share the same column order (en at 0 through pl at 9), which the static key table
 * and both switch statements must keep in step.
 */
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class TextMenuRow : IGoogle2uRow
	{
	public string _en;
	public string _fr;
	public string _it;
	public string _de;
	public string _es;
	public string _pt_br;
	public string _ru;
	public string _zh_cn;
	public string _zh_tw;
	public string _pl;

	/// <summary>
	/// Maps lowercase column keys to positions; keys use hyphens, so "pt-br" resolves to 5 but
	/// "pt_br" finds nothing.
	/// </summary>
	private static readonly Dictionary<string, int> __PropertyIndexLookup = new Dictionary<string, int>(10)
{
	{ "en", 0 },
	{ "fr", 1 },
	{ "it", 2 },
	{ "de", 3 },
	{ "es", 4 },
	{ "pt-br", 5 },
	{ "ru", 6 },
	{ "zh-cn", 7 },
	{ "zh-tw", 8 },
	{ "pl", 9 },
};
	/// <summary>
	/// Every language argument must be non-null, since Trim is called on each.
	/// </summary>
	public TextMenuRow(string __q, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
    {
			this._en = __en.Trim();
			this._fr = __fr.Trim();
			this._it = __it.Trim();
			this._de = __de.Trim();
			this._es = __es.Trim();
			this._pt_br = __pt_br.Trim();
			this._ru = __ru.Trim();
			this._zh_cn = __zh_cn.Trim();
			this._zh_tw = __zh_tw.Trim();
			this._pl = __pl.Trim();
	}
	/// <summary>
	/// Matches the ten entries of the key table, so valid indexer positions run from 0 to 9.
	/// </summary>
	public int Length
	{
		get { return 10; }
	}
		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}

		public string GetStringDataByIndex(int index)
		{
			// Any index outside 0 to 9 falls through the switch and yields this empty string
			// rather than throwing.
			string __value = string.Empty;
			switch (index)
			{
				case 0:
					__value = this._en.ToString();
					break;
				case 1:
					__value = this._fr.ToString();
					break;
				case 2:
					__value = this._it.ToString();
					break;
				case 3:
					__value = this._de.ToString();
					break;
				case 4:
					__value = this._es.ToString();
					break;
				case 5:
					__value = this._pt_br.ToString();
					break;
				case 6:
					__value = this._ru.ToString();
					break;
				case 7:
					__value = this._zh_cn.ToString();
					break;
				case 8:
					__value = this._zh_tw.ToString();
					break;
				case 9:
					__value = this._pl.ToString();
					break;
			}

			return __value;
		}

		public string GetStringData(string colID)
		{
			string __value = string.Empty;

			
			int __index;

			// The key is lowercased before lookup, so "ZH-TW" finds position 8 and returns the
			// zh-tw text; unknown keys return the empty string, and a null key throws.
			if (__PropertyIndexLookup.TryGetValue(colID.ToLower(), out __index))
			{
				switch (__index)
				{
				case 0:
					__value = this._en.ToString();
					break;
				case 1:
					__value = this._fr.ToString();
					break;
				case 2:
					__value = this._it.ToString();
					break;
				case 3:
					__value = this._de.ToString();
					break;
				case 4:
					__value = this._es.ToString();
					break;
				case 5:
					__value = this._pt_br.ToString();
					break;
				case 6:
					__value = this._ru.ToString();
					break;
				case 7:
					__value = this._zh_cn.ToString();
					break;
				case 8:
					__value = this._zh_tw.ToString();
					break;
				case 9:
					__value = this._pl.ToString();
					break;
				}
			}

			return __value;
		}
		

		public override string ToString()
		{
			string __value = string.Empty;
			// Produces "{en : text} {fr : text} ..." in column order, leaving one trailing space
			// after the last brace.
			__value += "{en : " + this._en.ToString() + "} ";
			__value += "{fr : " + this._fr.ToString() + "} ";
			__value += "{it : " + this._it.ToString() + "} ";
			__value += "{de : " + this._de.ToString() + "} ";
			__value += "{es : " + this._es.ToString() + "} ";
			__value += "{pt-br : " + this._pt_br.ToString() + "} ";
			__value += "{ru : " + this._ru.ToString() + "} ";
			__value += "{zh-cn : " + this._zh_cn.ToString() + "} ";
			__value += "{zh-tw : " + this._zh_tw.ToString() + "} ";
			__value += "{pl : " + this._pl.ToString() + "} ";

			return __value;
		}
	}
}
