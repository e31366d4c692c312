/*
 * Holds one row of lore text translated into ten language columns, each trimmed when the row is
 * built. Text is read either by column position or by a language id, and both lookups return an
 * empty string when nothing matches. ToString lists every column with its id for inspection.
 */
namespace Google2u {
	using System;
	using Mono.Data.Sqlite;
	using UnityEngine;
	[Serializable]
	public class TextLoreRow : IGoogle2uRow {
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
		/// The id argument is not stored. Every other argument is trimmed, so a null one throws
		/// here.
		/// </summary>
		public TextLoreRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl) {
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
		/// Fixed at 10, which is the count of positions GetStringDataByIndex maps (0 to 9).
		/// </summary>
		public int Length {
			get { return 10; }
		}
		public string this[int i] {
			get { return this.GetStringDataByIndex(i); }
		}
		/// <summary>
		/// Order is en, fr, it, de, es, pt_br, ru, zh_cn, zh_tw, pl, so 5 returns the pt_br text.
		/// Any index outside 0 to 9, negative ones included, falls through the switch and returns
		/// the empty string.
		/// </summary>
		public string GetStringDataByIndex(int index) {
			string ret = String.Empty;
			switch (index) {
				case 0:
					ret = this._en.ToString();
					break;
				case 1:
					ret = this._fr.ToString();
					break;
				case 2:
					ret = this._it.ToString();
					break;
				case 3:
					ret = this._de.ToString();
					break;
				case 4:
					ret = this._es.ToString();
					break;
				case 5:
					ret = this._pt_br.ToString();
					break;
				case 6:
					ret = this._ru.ToString();
					break;
				case 7:
					ret = this._zh_cn.ToString();
					break;
				case 8:
					ret = this._zh_tw.ToString();
					break;
				case 9:
					ret = this._pl.ToString();
					break;
			}

			return ret;
		}
		/// <summary>
		/// The id is lowercased with the current culture before matching, so "PT-BR" finds pt_br.
		/// Ids use hyphens where the fields use underscores, and an unknown id returns the empty
		/// string.
		/// </summary>
		public string GetStringData(string colID) {
			string ret = String.Empty;
			switch (colID.ToLower()) {
				case "en":
					ret = this._en.ToString();
					break;
				case "fr":
					ret = this._fr.ToString();
					break;
				case "it":
					ret = this._it.ToString();
					break;
				case "de":
					ret = this._de.ToString();
					break;
				case "es":
					ret = this._es.ToString();
					break;
				case "pt-br":
					ret = this._pt_br.ToString();
					break;
				case "ru":
					ret = this._ru.ToString();
					break;
				case "zh-cn":
					ret = this._zh_cn.ToString();
					break;
				case "zh-tw":
					ret = this._zh_tw.ToString();
					break;
				case "pl":
					ret = this._pl.ToString();
					break;
			}

			return ret;
		}
		/// <summary>
		/// Produces text such as "{en : Hello} {fr : Bonjour} ...", with a trailing space after the
		/// last pair.
		/// </summary>
		public override string ToString() {
			string ret = String.Empty;
			ret += "{en : " + this._en.ToString() + "} ";
			ret += "{fr : " + this._fr.ToString() + "} ";
			ret += "{it : " + this._it.ToString() + "} ";
			ret += "{de : " + this._de.ToString() + "} ";
			ret += "{es : " + this._es.ToString() + "} ";
			ret += "{pt-br : " + this._pt_br.ToString() + "} ";
			ret += "{ru : " + this._ru.ToString() + "} ";
			ret += "{zh-cn : " + this._zh_cn.ToString() + "} ";
			ret += "{zh-tw : " + this._zh_tw.ToString() + "} ";
			ret += "{pl : " + this._pl.ToString() + "} ";
			return ret;
		}
	}
}
