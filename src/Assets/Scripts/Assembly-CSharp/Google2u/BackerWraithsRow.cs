/*
 * Holds one row of localized text in ten language columns, trimmed on construction and readable by
 * column position or by column ID. A lookup that matches no column returns an empty string.
 */
using UnityEngine;
using System;

namespace Google2u
{
// DO NOT MODIFY MANUALLY
[Serializable]
public class BackerWraithsRow : IGoogle2uRow
{
	
	/// <summary>
	/// Each argument is trimmed, so every one must be non-null or Trim throws.
	/// </summary>
	public BackerWraithsRow(string	__googlefu_id	,string	__en	,string	__fr	,string	__it	,string	__de	,string	__es	,string	__pt_br	,string	__ru	,string	__zh_cn	,string	__zh_tw	,string	__pl)
	{
		this._en	=	__en.Trim();
		this._fr	=	__fr.Trim();
		this._it	=	__it.Trim();
		this._de	=	__de.Trim();
		this._es	=	__es.Trim();
		this._pt_br	=	__pt_br.Trim();
		this._ru	=	__ru.Trim();
		this._zh_cn	=	__zh_cn.Trim();
		this._zh_tw	=	__zh_tw.Trim();
		this._pl	=	__pl.Trim();
	}

	/// <summary>
	/// Matches the ten positions, 0 to 9, that GetStringDataByIndex accepts.
	/// </summary>
	public int Length { get { return 10; } }
	public string this[int i] { get { return GetStringDataByIndex(i);} }

	public string	_en	;
	public string	_fr	;
	public string	_it	;
	public string	_de	;
	public string	_es	;
	public string	_pt_br	;
	public string	_ru	;
	public string	_zh_cn	;
	public string	_zh_tw	;
	public string	_pl	;

	/// <summary>
	/// Positions follow the constructor's parameter order, from English at 0 to Polish at 9. An
	/// index outside 0..9 returns string.Empty.
	/// </summary>
	public string GetStringDataByIndex(int index)
	{
		string res = string.Empty;
		switch(index)
		{
		case 0:
			res = _en.ToString();
			break;

		case 1:
			res = _fr.ToString();
			break;

		case 2:
			res = _it.ToString();
			break;

		case 3:
			res = _de.ToString();
			break;

		case 4:
			res = _es.ToString();
			break;

		case 5:
			res = _pt_br.ToString();
			break;

		case 6:
			res = _ru.ToString();
			break;

		case 7:
			res = _zh_cn.ToString();
			break;

		case 8:
			res = _zh_tw.ToString();
			break;

		case 9:
			res = _pl.ToString();
			break;

		}
		return res;
	}

	/// <summary>
	/// IDs are lowercased before matching, so "PT-BR" finds _pt_br. The field-style spelling
	/// "pt_br" matches nothing and returns string.Empty.
	/// </summary>
	public string GetStringData(string colID)
	{
		string res = string.Empty;
		switch(colID.ToLower())
		{
		case "en":
			res = _en.ToString();
			break;

		case "fr":
			res = _fr.ToString();
			break;

		case "it":
			res = _it.ToString();
			break;

		case "de":
			res = _de.ToString();
			break;

		case "es":
			res = _es.ToString();
			break;

		case "pt-br":
			res = _pt_br.ToString();
			break;

		case "ru":
			res = _ru.ToString();
			break;

		case "zh-cn":
			res = _zh_cn.ToString();
			break;

		case "zh-tw":
			res = _zh_tw.ToString();
			break;

		case "pl":
			res = _pl.ToString();
			break;

		}
		return res;
	}
	/// <summary>
	/// Builds "{en : text} " segments in index order, each followed by a space, so the result ends
	/// with a trailing space.
	/// </summary>
	public override string ToString()
	{
		string res = string.Empty;
		res += "{en : "    +   _en.ToString()    +   "} ";
		res += "{fr : "    +   _fr.ToString()    +   "} ";
		res += "{it : "    +   _it.ToString()    +   "} ";
		res += "{de : "    +   _de.ToString()    +   "} ";
		res += "{es : "    +   _es.ToString()    +   "} ";
		res += "{pt-br : "    +   _pt_br.ToString()    +   "} ";
		res += "{ru : "    +   _ru.ToString()    +   "} ";
		res += "{zh-cn : "    +   _zh_cn.ToString()    +   "} ";
		res += "{zh-tw : "    +   _zh_tw.ToString()    +   "} ";
		res += "{pl : "    +   _pl.ToString()    +   "} ";
		return res;
	}

}

} // namespace Google2u
