/*
 * Holds one row of localized text, with one trimmed string per language column. The row can be
 * read by numeric column index, by case-insensitive column name, or as a single debug string. The
 * constructor arguments, the index cases 0–9 and the name cases all use the same column order.
 * Adding a language therefore means updating each of them and Length together.
 */
using System;
using UnityEngine;
namespace Google2u
{
	[Serializable]
	public class TextItemsRow : IGoogle2uRow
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
		// construct an object of this type
		public TextItemsRow( string __googlefu_id,string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl )
		{
			// The id argument is not stored. Each language value is trimmed, so a null argument
			// throws NullReferenceException here.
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
		public int Length
		{
			get
			{
				// Fixed at 10 to match index cases 0–9.
				return 10;
			}
		}
		public string this[ int i ]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}
		public string GetStringDataByIndex( int index )
		{
			string r = string.Empty;
			switch( index )
			{
				case 0: r = _en.ToString(); break;
				case 1: r = _fr.ToString(); break;
				case 2: r = _it.ToString(); break;
				case 3: r = _de.ToString(); break;
				case 4: r = _es.ToString(); break;
				case 5: r = _pt_br.ToString(); break;
				case 6: r = _ru.ToString(); break;
				case 7: r = _zh_cn.ToString(); break;
				case 8: r = _zh_tw.ToString(); break;
				case 9: r = _pl.ToString(); break;
				// Any index outside 0–9, including negatives, returns an empty string instead of
				// throwing.
				default:
					break;
			}
			return r;
		}
		public string GetStringData( string colID )
		{
			string r = string.Empty;
			// For example, "PT-BR" lowercases to "pt-br" and returns _pt_br, while "pt_br" written
			// with an underscore matches no case and returns an empty string.
			switch( colID.ToLower() )
			{
				case "en": r = _en.ToString(); break;
				case "fr": r = _fr.ToString(); break;
				case "it": r = _it.ToString(); break;
				case "de": r = _de.ToString(); break;
				case "es": r = _es.ToString(); break;
				case "pt-br": r = _pt_br.ToString(); break;
				case "ru": r = _ru.ToString(); break;
				case "zh-cn": r = _zh_cn.ToString(); break;
				case "zh-tw": r = _zh_tw.ToString(); break;
				case "pl": r = _pl.ToString(); break;
				default:
					break;
			}
			return r;
		}
		// ToString for nice debugging!
		public override string ToString()
		{
			// Every entry ends with a space, so the result has a trailing space.
			string szRet = string.Empty;
					szRet += "{en : " + _en.ToString() + "} ";
					szRet += "{fr : " + _fr.ToString() + "} ";
					szRet += "{it : " + _it.ToString() + "} ";
					szRet += "{de : " + _de.ToString() + "} ";
					szRet += "{es : " + _es.ToString() + "} ";
					szRet += "{pt-br : " + _pt_br.ToString() + "} ";
					szRet += "{ru : " + _ru.ToString() + "} ";
					szRet += "{zh-cn : " + _zh_cn.ToString() + "} ";
					szRet += "{zh-tw : " + _zh_tw.ToString() + "} ";
					szRet += "{pl : " + _pl.ToString() + "} ";
			return szRet;
		}
	}
}
