/*
 * Stores one text entry as ten trimmed language strings and returns them by column position, by
 * language code, or all together as one debug string. Position and code map to the same fields in
 * the same order, en through pl, and Length reports that count so callers can loop over the
 * indexer.
 */
using UnityEngine;
using System;

namespace Google2u
{
	/// <summary>
	/// Marked serializable so Unity can serialize the public string fields below.
	/// </summary>
	[System.Serializable]
	public class TextInfoRow : IGoogle2uRow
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
		/// Initializes a new instance of the <see cref="Google2u.TextInfoRow"/> class.
		/// </summary>
		/// <param name="__googlefu_id">Row Idx.</param>
		/// <param name="__en">En.</param>
		/// <param name="__fr">Fr.</param>
		/// <param name="__it">It.</param>
		/// <param name="__de">De.</param>
		/// <param name="__es">Es.</param>
		/// <param name="__pt_br">Pt-br.</param>
		/// <param name="__ru">Ru.</param>
		/// <param name="__zh_cn">Zh-cn.</param>
		/// <param name="__zh_tw">Zh-tw.</param>
		/// <param name="__pl">Pl.</param>
		public TextInfoRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl) {
			// Every language argument must be non-null, because Trim is called on each one;
			// leading and trailing whitespace is removed, and the row id argument is not stored.
			_en = __en.Trim();
			_fr = __fr.Trim();
			_it = __it.Trim();
			_de = __de.Trim();
			_es = __es.Trim();
			_pt_br = __pt_br.Trim();
			_ru = __ru.Trim();
			_zh_cn = __zh_cn.Trim();
			_zh_tw = __zh_tw.Trim();
			_pl = __pl.Trim();
		}

		/// <summary>
		/// Fixed at the number of language fields, which matches indices 0 through 9 accepted by
		/// GetStringDataByIndex.
		/// </summary>
		public int Length
		{
			get { return 10; }
		}

		/// <summary>
		/// Allow bracket access
		/// </summary>
		/// <param name="i">The index value</param>
		public string this[ int i ]
		{
			get { return GetStringDataByIndex( i ); }
		}

		public string GetStringDataByIndex( int index )
		{
			string retVal = string.Empty;
			// Indices follow field order, so 5 returns _pt_br; any index outside 0 to 9 matches no
			// case and returns an empty string rather than throwing.
			switch (index)
			{
				case 0:
					retVal = _en.ToString();
					break;
				case 1:
					retVal = _fr.ToString();
					break;
				case 2:
					retVal = _it.ToString();
					break;
				case 3:
					retVal = _de.ToString();
					break;
				case 4:
					retVal = _es.ToString();
					break;
				case 5:
					retVal = _pt_br.ToString();
					break;
				case 6:
					retVal = _ru.ToString();
					break;
				case 7:
					retVal = _zh_cn.ToString();
					break;
				case 8:
					retVal = _zh_tw.ToString();
					break;
				case 9:
					retVal = _pl.ToString();
					break;
			}

			return retVal;
		}

		public string GetStringData( string colID )
		{
			string retVal = string.Empty;

			// Lowercasing makes the match case-insensitive, so "PT-BR" finds _pt_br. The codes use
			// hyphens, so "pt_br" or any unknown code returns an empty string, and a null colID
			// throws.
			switch (colID.ToLower())
			{
				case "en":
					retVal = _en.ToString();
					break;
				case "fr":
					retVal = _fr.ToString();
					break;
				case "it":
					retVal = _it.ToString();
					break;
				case "de":
					retVal = _de.ToString();
					break;
				case "es":
					retVal = _es.ToString();
					break;
				case "pt-br":
					retVal = _pt_br.ToString();
					break;
				case "ru":
					retVal = _ru.ToString();
					break;
				case "zh-cn":
					retVal = _zh_cn.ToString();
					break;
				case "zh-tw":
					retVal = _zh_tw.ToString();
					break;
				case "pl":
					retVal = _pl.ToString();
					break;
			}
			return retVal;
		}

		/// <summary>
		/// To string.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// Each language is appended as "{code : value} " followed by a space, so the finished
			// string ends in a space.
			string retVal = string.Empty;
			retVal += "{en : " + _en.ToString() + "} ";
			retVal += "{fr : " + _fr.ToString() + "} ";
			retVal += "{it : " + _it.ToString() + "} ";
			retVal += "{de : " + _de.ToString() + "} ";
			retVal += "{es : " + _es.ToString() + "} ";
			retVal += "{pt-br : " + _pt_br.ToString() + "} ";
			retVal += "{ru : " + _ru.ToString() + "} ";
			retVal += "{zh-cn : " + _zh_cn.ToString() + "} ";
			retVal += "{zh-tw : " + _zh_tw.ToString() + "} ";
			retVal += "{pl : " + _pl.ToString() + "} ";
			return retVal;
		}
	}
}
