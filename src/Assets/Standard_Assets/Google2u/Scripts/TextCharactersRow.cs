/*
 * Holds one row of localized text, the same entry in ten languages, trimmed on construction and
 * read back by column position, by language id, or all at once through ToString.
 */
using System;

namespace Google2u {
	// Row Class
	[System.Serializable]
	public class TextCharactersRow : IGoogle2uRow {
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
		/// The first argument is not stored; the ten language arguments must all be non-null, since
		/// each is trimmed before being kept.
		/// </summary>
		public TextCharactersRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
		{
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
		/// Always 10, one per language field, matching the valid indexes 0–9.
		/// </summary>
		public int Length
		{
			get { return 10;}
		}
		
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}
		
		/// <summary>
		/// Index 0 is _en and 9 is _pl, following the field order; out-of-range values return an
		/// empty string.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			String result = System.String.Empty;
			switch ( index )
			{
			case 0: result = _en.ToString(); break;
			case 1: result = _fr.ToString(); break;
			case 2: result = _it.ToString(); break;
			case 3: result = _de.ToString(); break;
			case 4: result = _es.ToString(); break;
			case 5: result = _pt_br.ToString(); break;
			case 6: result = _ru.ToString(); break;
			case 7: result = _zh_cn.ToString(); break;
			case 8: result = _zh_tw.ToString(); break;
			case 9: result = _pl.ToString(); break;
			}
			return result;
		}
		
		/// <summary>
		/// Matching is on the lower-cased id, so "ZH-TW" reads _zh_tw; unknown ids return an empty
		/// string, and a null colID throws.
		/// </summary>
		public string GetStringData(string colID)
		{
			String result = System.String.Empty;
			switch ( colID.ToLower() )
			{
			case "en": result = _en.ToString(); break;
			case "fr": result = _fr.ToString(); break;
			case "it": result = _it.ToString(); break;
			case "de": result = _de.ToString(); break;
			case "es": result = _es.ToString(); break;
			case "pt-br": result = _pt_br.ToString(); break;
			case "ru": result = _ru.ToString(); break;
			case "zh-cn": result = _zh_cn.ToString(); break;
			case "zh-tw": result = _zh_tw.ToString(); break;
			case "pl": result = _pl.ToString(); break;
			}
			return result;
		}

		/// <summary>
		/// Produces "{en : text} {fr : text} …" in field order, ending with a space.
		/// </summary>
		public override string ToString()
		{
			String result = System.String.Empty;
			result += "{en : " +_en.ToString()+"} ";
			result += "{fr : " +_fr.ToString()+"} ";
			result += "{it : " +_it.ToString()+"} ";
			result += "{de : " +_de.ToString()+"} ";
			result += "{es : " +_es.ToString()+"} ";
			result += "{pt-br : " +_pt_br.ToString()+"} ";
			result += "{ru : " +_ru.ToString()+"} ";
			result += "{zh-cn : " +_zh_cn.ToString()+"} ";
			result += "{zh-tw : " +_zh_tw.ToString()+"} ";
			result += "{pl : " +_pl.ToString()+"} ";
			return result;
		}
	}
}
