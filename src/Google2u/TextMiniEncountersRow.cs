/*
 * Holds one row of localized text with ten language columns, each trimmed when the row is built,
 * and returns those strings by position, by lowercase column key, or as one combined debug string.
 * Positions 0 to 9 follow the field order en, fr, it, de, es, pt-br, ru, zh-cn, zh-tw, pl in both
 * lookups, so index 5 and key "pt-br" give the same value. The key-to-index map is created on the
 * first keyed lookup and then shared by all rows through a static field. An unknown index or key
 * returns an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Google2u
{
    [Serializable]
    public class TextMiniEncountersRow : IGoogle2uRow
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
        /// Shared by every instance and null until the first GetStringData call. Its keys use
        /// hyphens, so "zh-cn" maps to 7 even though the field is named _zh_cn.
        /// </summary>
        private static Dictionary<string, int> columnIndexMap;

        /// <summary>
        /// The id argument is not stored. Trim is called on each language argument, so a null one
        /// throws NullReferenceException and no row is built.
        /// </summary>
        public TextMiniEncountersRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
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
        /// Fixed at 10, the number of language columns, which makes the valid indexer range 0
        /// through 9.
        /// </summary>
        public int Length
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// Read-only and forwards to GetStringDataByIndex, so out-of-range indexes return an empty
        /// string here too.
        /// </summary>
        public string this[int i]
        {
            get
            {
                return this.GetStringDataByIndex(i);
            }
        }

        /// <summary>
        /// An index with no matching case, such as 10 or -1, leaves result as string.Empty and
        /// returns it rather than throwing.
        /// </summary>
        public string GetStringDataByIndex(int index)
        {
            string result = string.Empty;
            switch (index) {
                case 0:
                    result = this._en.ToString();
                    break;
                case 1:
                    result = this._fr.ToString();
                    break;
                case 2:
                    result = this._it.ToString();
                    break;
                case 3:
                    result = this._de.ToString();
                    break;
                case 4:
                    result = this._es.ToString();
                    break;
                case 5:
                    result = this._pt_br.ToString();
                    break;
                case 6:
                    result = this._ru.ToString();
                    break;
                case 7:
                    result = this._zh_cn.ToString();
                    break;
                case 8:
                    result = this._zh_tw.ToString();
                    break;
                case 9:
                    result = this._pl.ToString();
                    break;
            }
            return result;
        }

        /// <summary>
        /// The key is lowercased before lookup, so "ZH-TW" finds 8 and returns _zh_tw. A key not in
        /// the map, such as "pt_br" with an underscore, returns string.Empty.
        /// </summary>
        public string GetStringData(string colID)
        {
            string result = string.Empty;
            string lowered = colID.ToLower();
            if (lowered != null) {
                // Created only when the static field is still null. Later calls on any row reuse
                // the same dictionary.
                if (TextMiniEncountersRow.columnIndexMap == null) {
                    TextMiniEncountersRow.columnIndexMap = new Dictionary<string, int>(10)
                    {
                        {
                            "en",
                            0
                        },
                        {
                            "fr",
                            1
                        },
                        {
                            "it",
                            2
                        },
                        {
                            "de",
                            3
                        },
                        {
                            "es",
                            4
                        },
                        {
                            "pt-br",
                            5
                        },
                        {
                            "ru",
                            6
                        },
                        {
                            "zh-cn",
                            7
                        },
                        {
                            "zh-tw",
                            8
                        },
                        {
                            "pl",
                            9
                        }
                    };
                }
                int num;
                // TryGetValue sends unknown keys straight past the switch to the empty result.
                // Each case returns as soon as its column is read.
                if (TextMiniEncountersRow.columnIndexMap.TryGetValue(lowered, out num)) {
                    switch (num) {
                        case 0:
                            result = this._en.ToString();
                            return result;
                        case 1:
                            result = this._fr.ToString();
                            return result;
                        case 2:
                            result = this._it.ToString();
                            return result;
                        case 3:
                            result = this._de.ToString();
                            return result;
                        case 4:
                            result = this._es.ToString();
                            return result;
                        case 5:
                            result = this._pt_br.ToString();
                            return result;
                        case 6:
                            result = this._ru.ToString();
                            return result;
                        case 7:
                            result = this._zh_cn.ToString();
                            return result;
                        case 8:
                            result = this._zh_tw.ToString();
                            return result;
                        case 9:
                            result = this._pl.ToString();
                            return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds text like "{en : hello} {fr : bonjour} ", with one brace group per column in
        /// index order and a trailing space after the last group.
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            string current = str;
            // The English group is built first and becomes the first element of the array below.
            str = current + "{en : " + this._en.ToString() + "} ";
            // The array joins that first group with three pieces for each of the other nine
            // columns. Each group uses the same hyphenated labels as the lookup map.
            string[] parts = new string[] { str, "{fr : ", this._fr.ToString(), "} ", "{it : ", this._it.ToString(), "} ", "{de : ", this._de.ToString(), "} ", "{es : ", this._es.ToString(), "} ", "{pt-br : ", this._pt_br.ToString(), "} ", "{ru : ", this._ru.ToString(), "} ", "{zh-cn : ", this._zh_cn.ToString(), "} ", "{zh-tw : ", this._zh_tw.ToString(), "} ", "{pl : ", this._pl.ToString(), "} " };
            return string.Concat(parts);
        }
    }
}
