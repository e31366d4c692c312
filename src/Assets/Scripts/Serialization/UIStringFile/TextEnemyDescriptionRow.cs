/*
 * Holds one row of localized enemy description text, one trimmed string per language, and exposes
 * it three ways: by numeric column index, by case-insensitive language code, and as a combined
 * display string. Index order 0 to 9 follows the field order en through pl, and Length reports
 * that count so callers can loop over the indexer.
 */
namespace Google2u {
	using System;
	using UnityEngine;
	[Serializable]
	public class TextEnemyDescriptionRow : IGoogle2uRow {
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
		/// Every language argument is trimmed on entry, so a null argument throws a
		/// NullReferenceException here.
		/// </summary>
		public TextEnemyDescriptionRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl) {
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
		public int Length {
			get {
				// Fixed at 10 to match cases 0 to 9 in GetStringDataByIndex; adding a language
				// column means changing both together.
				return 10;
			}
		}
		public string this[int i] {
			get {
				return GetStringDataByIndex(i);
			}
		}
		public string GetStringDataByIndex(int index) {
			string __value = string.Empty;
			// An index outside 0 to 9 matches no case and returns the empty string instead of
			// throwing, so this[10] yields "".
			switch( index ) {
				case 0:
				__value = _en.ToString();
				break;
				case 1:
				__value = _fr.ToString();
				break;
				case 2:
				__value = _it.ToString();
				break;
				case 3:
				__value = _de.ToString();
				break;
				case 4:
				__value = _es.ToString();
				break;
				case 5:
				__value = _pt_br.ToString();
				break;
				case 6:
				__value = _ru.ToString();
				break;
				case 7:
				__value = _zh_cn.ToString();
				break;
				case 8:
				__value = _zh_tw.ToString();
				break;
				case 9:
				__value = _pl.ToString();
				break;
			}
			return __value;
		}
		public string GetStringData(string colID) {
			string __value = string.Empty;
			// The code is lowercased before matching, so "PT-BR" finds _pt_br; codes use hyphens
			// unlike the field names, and an unknown code returns the empty string.
			switch( colID.ToLower() ) {
				case "en":
				__value = _en.ToString();
				break;
				case "fr":
				__value = _fr.ToString();
				break;
				case "it":
				__value = _it.ToString();
				break;
				case "de":
				__value = _de.ToString();
				break;
				case "es":
				__value = _es.ToString();
				break;
				case "pt-br":
				__value = _pt_br.ToString();
				break;
				case "ru":
				__value = _ru.ToString();
				break;
				case "zh-cn":
				__value = _zh_cn.ToString();
				break;
				case "zh-tw":
				__value = _zh_tw.ToString();
				break;
				case "pl":
				__value = _pl.ToString();
				break;
			}
			return __value;
		}
		public override string ToString() {
			// Builds one "{code : text} " segment per language in index order, leaving a trailing
			// space after the last.
			string __rowString = string.Empty;
			__rowString += "{en : " + _en.ToString() + "} ";
			__rowString += "{fr : " + _fr.ToString() + "} ";
			__rowString += "{it : " + _it.ToString() + "} ";
			__rowString += "{de : " + _de.ToString() + "} ";
			__rowString += "{es : " + _es.ToString() + "} ";
			__rowString += "{pt-br : " + _pt_br.ToString() + "} ";
			__rowString += "{ru : " + _ru.ToString() + "} ";
			__rowString += "{zh-cn : " + _zh_cn.ToString() + "} ";
			__rowString += "{zh-tw : " + _zh_tw.ToString() + "} ";
			__rowString += "{pl : " + _pl.ToString() + "} ";
			return __rowString;
		}
	}
}
