/*
 * Holds one row of localized story text, with one trimmed string per language column, as a
 * serializable row type implementing IGoogle2uRow. Callers read a column either by position
 * through the indexer or GetStringDataByIndex, or by lowercase language code through
 * GetStringData. Both lookups return an empty string for an unknown column. ToString joins every
 * column into one labelled line.
 */
using System;
using UnityEngine;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class TextStoryRow : IGoogle2uRow
	{
		public string _en;	//English
		public string _fr;	//French
		public string _it;	//Italian
		public string _de;	//Deustch
		public string _es;	//Spanish
		public string _pt_br;	//Portuguese
		public string _ru;	//Russian
		public string _zh_cn;	//Chinese Simplified
		public string _zh_tw;	//Chinese Traditional
		public string _pl;	//Polishs

		/// <summary>
		/// The id argument is not stored. Every text argument is trimmed before storing, so a null
		/// argument throws here.
		/// </summary>
		public TextStoryRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
		{
 			// __id nothing we can do for a string (sadpanda)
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

		// ==========================================
		//   Accessor Helpers
		// ==========================================
		public int Length { get { return 10; } }
		/// <summary>
		/// Delegates to GetStringDataByIndex, so positions 0 to 9 follow the field declaration
		/// order, matching Length.
		/// </summary>
		public string this[int i] { get { return GetStringDataByIndex(i); } }
		public string GetStringDataByIndex(int index)
		{
			string __retval = string.Empty;

			// An index outside 0 to 9 matches no case and returns the empty string; for example, 5
			// gives _pt_br and 10 gives "".
			switch(index)
			{
				case 0: __retval = _en.ToString(); break;
				case 1: __retval = _fr.ToString(); break;
				case 2: __retval = _it.ToString(); break;
				case 3: __retval = _de.ToString(); break;
				case 4: __retval = _es.ToString(); break;
				case 5: __retval = _pt_br.ToString(); break;
				case 6: __retval = _ru.ToString(); break;
				case 7: __retval = _zh_cn.ToString(); break;
				case 8: __retval = _zh_tw.ToString(); break;
				case 9: __retval = _pl.ToString(); break;
			}

			return __retval;
		}
		public string GetStringData(string colID)
		{
			string __retval = string.Empty;

			// Lowercasing makes lookups case-insensitive, so "ZH-CN" returns _zh_cn; codes use
			// hyphens where field names use underscores.
			switch(colID.ToLower())
			{
				case "en": __retval = _en.ToString(); break;
				case "fr": __retval = _fr.ToString(); break;
				case "it": __retval = _it.ToString(); break;
				case "de": __retval = _de.ToString(); break;
				case "es": __retval = _es.ToString(); break;
				case "pt-br": __retval = _pt_br.ToString(); break;
				case "ru": __retval = _ru.ToString(); break;
				case "zh-cn": __retval = _zh_cn.ToString(); break;
				case "zh-tw": __retval = _zh_tw.ToString(); break;
				case "pl": __retval = _pl.ToString(); break;
			}

			return __retval;
		}

		// ==========================================
		//   ToString
		// ==========================================
		public override string ToString()
		{
			// Appends a "{code : text} " pair for each column in index order, leaving a trailing
			// space.
			string __retval = string.Empty;
 			
			// __id nothing we can do for a string (sadpanda)
			__retval += "{" + "en : " + _en.ToString() + "} ";
			__retval += "{" + "fr : " + _fr.ToString() + "} ";
			__retval += "{" + "it : " + _it.ToString() + "} ";
			__retval += "{" + "de : " + _de.ToString() + "} ";
			__retval += "{" + "es : " + _es.ToString() + "} ";
			__retval += "{" + "pt-br : " + _pt_br.ToString() + "} ";
			__retval += "{" + "ru : " + _ru.ToString() + "} ";
			__retval += "{" + "zh-cn : " + _zh_cn.ToString() + "} ";
			__retval += "{" + "zh-tw : " + _zh_tw.ToString() + "} ";
			__retval += "{" + "pl : " + _pl.ToString() + "} ";

			return __retval;
		}
		
	};

}
