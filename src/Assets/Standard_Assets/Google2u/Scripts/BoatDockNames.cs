/*
 * Holds a fixed table of thirty boat dock names, each row carrying the same name in ten languages.
 * BoatDockNamesRow stores one trimmed string per language and returns it by column position 0–9 or
 * by a case-insensitive language id such as "pt-br". BoatDockNames is a single shared instance,
 * built on first use, whose private constructor fills Rows in dock00 to dock29 order, so a rowIds
 * value or its name serves as the list index. Callers go through Instance, then GetRow or
 * GetGenRow, then read one language from the returned row.
 */
using System;
using System.Collections.Generic;

namespace Google2u {
	// Row Class
	[System.Serializable]
	public class BoatDockNamesRow : IGoogle2uRow {
		/// <summary>
		/// Each of these fields holds the trimmed text of one language column, in the order the
		/// constructor receives them.
		/// </summary>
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
		/// All ten language arguments must be non-null, because each one is trimmed; surrounding
		/// whitespace is dropped, so " Creaking Pier " is stored as "Creaking Pier".
		/// </summary>
		public BoatDockNamesRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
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
		/// Fixed at 10, the number of language columns, which is one past the highest index
		/// GetStringDataByIndex answers.
		/// </summary>
		public int Length
		{
			get { return 10;}
		}
		
		/// <summary>
		/// row[3] returns _de, the same as GetStringDataByIndex(3).
		/// </summary>
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}
		
		/// <summary>
		/// Column order is en, fr, it, de, es, pt-br, ru, zh-cn, zh-tw, pl; any index outside 0–9,
		/// negatives included, matches no case and yields an empty string instead of throwing.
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
		/// colID is lower-cased before matching, so "PT-BR" and "Pt-Br" both select _pt_br; ids use
		/// hyphens where the field names use underscores, an unknown id gives an empty string, and
		/// a null colID throws.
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
		/// Concatenates "{id : text} " pairs in column order and keeps the trailing space, so the
		/// first dock row's output begins "{en : Creaking Pier} {fr : ".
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

	// Table Class
	public sealed class BoatDockNames : IGoogle2uDB {
		/// <summary>
		/// Only the nested holder class calls this, once. Rows are added in id order so that
		/// Rows[n] is the row whose rowIds value is n, e.g. dock12 lands at index 12; reordering or
		/// removing a line here breaks that mapping.
		/// </summary>
		private	BoatDockNames () {
			Rows.Add (new BoatDockNamesRow("dock00", "Creaking Pier", "Jetée grinçante", "Molo scricchiolante", "Knarzende Pier", "Muelle quebradizo", "Píer Rangente", "Скрипучий причал", "嘎吱码头", "嘎吱碼頭", "Trzeszczący Pomost"));
			Rows.Add (new BoatDockNamesRow("dock01", "Salty Marina", "Marina salée", "Marina salata", "Salzige Marina", "Puerto salino", "Marina Salgada", "Соленая гавань", "咸风港湾", "咸風港灣", "Słona Marina"));
			Rows.Add (new BoatDockNamesRow("dock02", "Rickety Docks", "Quais branlants", "Darsena traballante", "Klapprige Bootanleger", "Dársenas destartaladas", "Doca Bamba", "Расшатанный пирс", "摇曳码头", "搖曳碼頭", "Stare Doki"));
			Rows.Add (new BoatDockNamesRow("dock03", "Bustling Shipyard", "Chantier naval animé", "Cantiere navale brulicante", "Geschäftige Werft", "Astillero ajetreado", "Estaleiro Fervilhante", "Оживленная верфь", "喧嚣船厂", "喧囂船廠", "Tłumna Stocznia"));
			Rows.Add (new BoatDockNamesRow("dock04", "Quiet Jetty", "Embarcadère silencieux", "Molo tranquillo", "Ruhige Mole", "Embarcadero tranquilo", "Cais Tranquilo", "Тихая пристань", "僻静峡湾", "僻靜峽灣", "Spokojne Molo"));
			Rows.Add (new BoatDockNamesRow("dock05", "Misty Bight", "Baie brumeuse", "Baia fosca", "Nebelbucht", "Cala brumosa", "Baía Enevoada", "Туманная бухта", "迷雾海湾", "迷霧海灣", "Mgliste Zakole"));
			Rows.Add (new BoatDockNamesRow("dock06", "Soggy Berth", "Poste d'amarrage détrempé", "Ormeggio zuppo", "Feuchter Anker", "Amarradero empapado", "Ancoradouro Encharcado", "Промозглая стоянка", "渍水码头", "漬水碼頭", "Mokra Koja"));
			Rows.Add (new BoatDockNamesRow("dock07", "Rustic Landing", "Débarcadère rustique", "Approdo rustico", "Dorflandung", "Desembarco rústico", "Desembarque Rústico", "Простой причал", "乡村码头", "鄉村碼頭", "Rustykalna Przystań"));
			Rows.Add (new BoatDockNamesRow("dock08", "Lonely Inlet", "Anse isolée", "Insenatura solinga", "Einsames Seegatt", "Brazo de mar solitario", "Angra Solitária", "Уединенная бухта", "孤独码头", "孤獨碼頭", "Opustoszałe Wejście"));
			Rows.Add (new BoatDockNamesRow("dock09", "Stagnant Cove", "Crique d’eau stagnante", "Cala stagnante", "Flaue Bucht", "Caleta estancada", "Enseada Estagnada", "Спокойная бухта", "污浊小湾", "污濁小灣", "Stojąca Zatoczka"));
			Rows.Add (new BoatDockNamesRow("dock10", "Frayed Mooring", "Mouillage abimé", "Attracco consunto", "Zerfaserte Vertäuung", "Anclaje desgastado", "Amarração Agitada", "Старый причал", "旧日小港", "舊日小港", "Postrzępiona Lina Cumownicza"));
			Rows.Add (new BoatDockNamesRow("dock11", "Shady Port", "Port louche", "Porto equivoco", "Schattiger Hafen", "Puerto sombrío", "Porto Obscuro", "Тенистый порт", "阴暗港口", "陰暗港口", "Podejrzany Port"));
			Rows.Add (new BoatDockNamesRow("dock12", "Remote Quay", "Quai distant", "Banchina remota", "Abgelegener Kai", "Muelle remoto", "Cais Remoto", "Отдаленная набережная", "偏僻码头", "偏僻碼頭", "Odległe Nabrzeże"));
			Rows.Add (new BoatDockNamesRow("dock13", "Baron's Berth", "Poste d'amarrage du baron", "Attracco del Barone", "Anker des Barons", "Amarradero del barón", "Ancoradouro do Barão", "Пристань барона", "男爵港湾", "男爵港灣", "Koja Barona"));
			Rows.Add (new BoatDockNamesRow("dock14", "Seaside Wharf", "Quai du bord de mer", "Pontile del litorale", "Küstenwerft", "Muelle costero", "Embarcadouro Litorâneo", "Морская верфь", "海滨码头", "冒險家港口", "Nabrzeże"));
			Rows.Add (new BoatDockNamesRow("dock15", "Warrior's Pier", "Jetée du guerrier", "Molo del guerriero", "Pier des Kriegers", "Muelle del guerrero", "Píer do Guerreiro", "Причал воина", "勇者之港", "勇者之港", "Pomost Wojownika"));
			Rows.Add (new BoatDockNamesRow("dock16", "Adventurer's Cove", "Crique de l'aventurier", "Cala dell'avventuriero", "Abenteurerbucht", "Caleta del aventurero", "Enseada do Aventureiro", "Бухта искателя приключений", "佣兵港口", "傭兵港口", "Zatoczka Poszukiwacza Przygód"));
			Rows.Add (new BoatDockNamesRow("dock17", "Moldy Marina", "Marine moisie", "Marina ammuffita", "Modrige Marina", "Puerto enmohecido", "Marina Musgosa", "Заплесневелая пристань", "霉旧港湾", "黴舊港灣", "Zapleśniała Marina"));
			Rows.Add (new BoatDockNamesRow("dock18", "Pleasant Port", "Port plaisant", "Porto cordiale", "Pläsierlicher Hafen", "Puerto agradable", "Porto Prazeroso", "Отрадный порт", "舒适港口", "舒適港口", "Przyjemny Port"));
			Rows.Add (new BoatDockNamesRow("dock19", "Queen's Landing", "Embarcadère de la Reine", "Sbarco della Regina", "Landung der Königin", "Desembarco de la reina", "Cais da Rainha", "Королевская гавань", "女王码头", "女王碼頭", "Przystań Królowej"));
			Rows.Add (new BoatDockNamesRow("dock20", "Forgotten Dock", "Quai oublié", "Banchina dimenticata", "Vergessener Bootanleger", "Dársena olvidada", "Docas Esquecidas", "Забытый док", "遗忘码头", "遺忘碼頭", "Zapomniany Dok"));
			Rows.Add (new BoatDockNamesRow("dock21", "Hidden Launch", "Chaloupe cachée", "Scialuppa nascosta", "Versteckter Steg", "Botadura escondida", "Atracadouro Oculto", "Тайный причал", "隐秘小港", "隱秘小港", "Ukryta Szalupa"));
			Rows.Add (new BoatDockNamesRow("dock22", "Sodden Pier", "Jetée détrempée", "Pontile fradicio", "Durchnässte Pier", "Muelle mojado", "Píer Encharcado", "Сырой причал", "浸濡码头", "浸濡碼頭", "Przemoknięty Pomost"));
			Rows.Add (new BoatDockNamesRow("dock23", "Fleet’s Port", "Port de la flotte", "Porto del naviglio", "Flottenhafen", "Puerto de la flota", "Porto da frota", "Флотский порт", "舰队港口", "艦隊港口", "Port Floty"));
			Rows.Add (new BoatDockNamesRow("dock24", "Gull’s Pier", "Jetée de la mouette", "Molo del gabbiano", "Möwenpier", "Muelle de la gaviota", "Píer da Gaivota", "Пирс чайки", "海鸥码头", "海鷗碼頭", "Pomost Mewy"));
			Rows.Add (new BoatDockNamesRow("dock25", "Sunken Wharf", "Quai coulé", "Pontile inabissato", "Versunkene Werft", "Muelle hundido", "Molhe Afundado", "Затонувшая верфь", "沉默码头", "沉沒碼頭", "Zatopiona Przystań"));
			Rows.Add (new BoatDockNamesRow("dock26", "Secret Cove", "Crique secrète", "Cala segreta", "Geheime Bucht", "Caleta secreta", "Enseada Secreta", "Секретная бухта", "秘密港口", "秘密港口", "Sekretna Zatoka"));
			Rows.Add (new BoatDockNamesRow("dock27", "Sunny Berth", "Poste d'amarrage ensoleillé", "Abbordo assolato", "Sonniger Anker", "Amarradero soleado", "Cais Ensolarado", "Солнечная пристань", "阳光小湾", "陽光小灣", "Słoneczna Koja"));
			Rows.Add (new BoatDockNamesRow("dock28", "Private Marina", "Marina privée", "Marina privata", "Privatmarina", "Puerto privado", "Marina Privada", "Частная гавань", "私人码头", "私人碼頭", "Prywatna Marina"));
			Rows.Add (new BoatDockNamesRow("dock29", "Port of Last Resort", "Port du dernier repaire", "Porto dell'ultima spiaggia", "Hafen der letzten Zuflucht", "Puerto de último recurso", "Porto do Último Recurso", "Порт «Последняя надежда»", "终末港口", "終末港口", "Port Ostatniej Nadziei"));
		}

		/// <summary>
		/// Every call returns the same table, which is built the first time this getter reads
		/// NestedBoatDockNames.instance.
		/// </summary>
		public static BoatDockNames Instance {
			get {
				return NestedBoatDockNames.instance;
			}
		}
		
		/// <summary>
		/// Each value equals its row's position in Rows and the index of its name in rowNames. A
		/// new row needs a matching entry in all three places, in the same order.
		/// </summary>
		public enum rowIds {
			dock00 = 0,
			dock01 = 1,
			dock02 = 2,
			dock03 = 3,
			dock04 = 4,
			dock05 = 5,
			dock06 = 6,
			dock07 = 7,
			dock08 = 8,
			dock09 = 9,
			dock10 = 10,
			dock11 = 11,
			dock12 = 12,
			dock13 = 13,
			dock14 = 14,
			dock15 = 15,
			dock16 = 16,
			dock17 = 17,
			dock18 = 18,
			dock19 = 19,
			dock20 = 20,
			dock21 = 21,
			dock22 = 22,
			dock23 = 23,
			dock24 = 24,
			dock25 = 25,
			dock26 = 26,
			dock27 = 27,
			dock28 = 28,
			dock29 = 29,
		}
	
		/// <summary>
		/// rowNames[n] is the id text of Rows[n].
		/// </summary>
		public string[] 		rowNames 	= new string[]{"dock00","dock01","dock02","dock03","dock04","dock05","dock06","dock07","dock08","dock09","dock10","dock11","dock12","dock13","dock14","dock15","dock16","dock17","dock18","dock19","dock20","dock21","dock22","dock23","dock24","dock25","dock26","dock27","dock28","dock29"};
		/// <summary>
		/// Filled by the private constructor. Because the list is public, any change made through
		/// it is seen by every caller of Instance and can shift the id-to-index mapping.
		/// </summary>
		public List<BoatDockNamesRow>	Rows 		= new List<BoatDockNamesRow>();

		/// <summary>
		/// Returns the row typed as the row interface; GetRow(string) does the same lookup but
		/// returns the concrete row type.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString) {
			IGoogle2uRow result = null;
			try {
				// Enum.Parse is case-sensitive here: "dock05" gives 5 and Rows[5], while "Dock05"
				// or "harbor" throws ArgumentException and the method returns null. A numeric
				// string such as "30" parses to 30, and the list access then throws
				// ArgumentOutOfRangeException, a subclass, so that also returns null, as does a
				// null string.
				result = Rows[(int)System.Enum.Parse(typeof(rowIds),in_RowString)];
			} catch(System.ArgumentException) {
			}
			return result;
		}
		
		/// <summary>
		/// The enum value is used directly as the list index, so rowIds.dock12 reads Rows[12].
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID) {
			IGoogle2uRow result = null;
			try {
				result = Rows[(int)in_RowID];
			} catch(System.Collections.Generic.KeyNotFoundException e) {
				UnityEngine.Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return result;
		}
		
		/// <summary>
		/// Same lookup as GetGenRow(rowIds), but typed as BoatDockNamesRow so callers can read the
		/// language fields without a cast.
		/// </summary>
		public BoatDockNamesRow GetRow(rowIds in_RowID) {
			BoatDockNamesRow result = null;
			try {
				result = Rows[(int)in_RowID];
			} catch(System.Collections.Generic.KeyNotFoundException e) {
				UnityEngine.Debug.LogError(in_RowID+" not found: "+e.Message);
			}
			return result;
		}
		
		/// <summary>
		/// Parses like GetGenRow(string): unparsable, out-of-range or null ids give null rather
		/// than an exception.
		/// </summary>
		public BoatDockNamesRow GetRow(string in_RowString) {
			BoatDockNamesRow result = null;
			try {
				result = Rows[(int)System.Enum.Parse(typeof(rowIds),in_RowString)];
			} catch(System.ArgumentException) {
			}
			return result;
		}
		
		/// <summary>
		/// Holder for the single instance; the CLR runs its static initializer once, the first time
		/// instance is read.
		/// </summary>
		private class NestedBoatDockNames {
			/// <summary>
			/// An explicit static constructor keeps the type from being marked beforefieldinit, so
			/// the table is not built before Instance is first used.
			/// </summary>
			static NestedBoatDockNames () {}
			public NestedBoatDockNames () {}
			internal static readonly BoatDockNames instance = new BoatDockNames();
		}
	}

}
