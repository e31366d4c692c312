/*
 * One row of "did you know" text held in ten language columns, each trimmed of surrounding
 * whitespace when the row is built. A value is read either by position, in the order English,
 * French, Italian, German, Spanish, Brazilian Portuguese, Russian, Simplified Chinese, Traditional
 * Chinese, Polish, or by a column code such as "en" or "zh-cn". Both lookups return an empty
 * string instead of failing when the key does not match a column.
 */
namespace Google2u {
    [System.Serializable()]
    public class TextDidYouKnowRow : IGoogle2uRow {

        // Fields
        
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

        // Constructors

        public TextDidYouKnowRow(
                    string __googlefu_id, 
                    string __en, 
                    string __fr, 
                    string __it, 
                    string __de, 
                    string __es, 
                    string __pt_br, 
                    string __ru, 
                    string __zh_cn, 
                    string __zh_tw, 
                    string __pl) {
            // Trim is called on every argument, so a null text argument throws
            // NullReferenceException before the row is built.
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
        /// Fixed at 10 to match the index cases 0 through 9, so a loop from 0 to Length - 1 visits
        /// every language exactly once.
        /// </summary>
        public int Length {
            get {
                return 10;
            }
        }

        public string this[int i] {
            get {
                return GetStringDataByIndex(i);
            }
        }

        /// <summary>
        /// Maps a zero-based position to its column, for example index 5 returns the trimmed pt_br
        /// text. A negative index or one of 10 or more matches no case and gives string.Empty
        /// rather than an exception.
        /// </summary>
        public string GetStringDataByIndex(int index) {
            string returnValue = string.Empty;

            switch (index) {
                case 0:
                    returnValue = _en.ToString();
                    break;
                case 1:
                    returnValue = _fr.ToString();
                    break;
                case 2:
                    returnValue = _it.ToString();
                    break;
                case 3:
                    returnValue = _de.ToString();
                    break;
                case 4:
                    returnValue = _es.ToString();
                    break;
                case 5:
                    returnValue = _pt_br.ToString();
                    break;
                case 6:
                    returnValue = _ru.ToString();
                    break;
                case 7:
                    returnValue = _zh_cn.ToString();
                    break;
                case 8:
                    returnValue = _zh_tw.ToString();
                    break;
                case 9:
                    returnValue = _pl.ToString();
                    break;
            }
        return returnValue;
        }

        /// <summary>
        /// The code is lowered first, so "PT-BR" and "pt-br" both select the pt_br column. The keys
        /// use hyphens while the fields use underscores, so "pt_br" or "zh_cn" match nothing and
        /// return string.Empty, as does any unknown code. A null colID throws on ToLower.
        /// </summary>
        public string GetStringData(string colID) {
            string returnValue = string.Empty;
            switch (colID.ToLower()) {
                case "en":
                    returnValue = _en.ToString();
                    break;
                case "fr":
                    returnValue = _fr.ToString();
                    break;
                case "it":
                    returnValue = _it.ToString();
                    break;
                case "de":
                    returnValue = _de.ToString();
                    break;
                case "es":
                    returnValue = _es.ToString();
                    break;
                case "pt-br":
                    returnValue = _pt_br.ToString();
                    break;
                case "ru":
                    returnValue = _ru.ToString();
                    break;
                case "zh-cn":
                    returnValue = _zh_cn.ToString();
                    break;
                case "zh-tw":
                    returnValue = _zh_tw.ToString();
                    break;
                case "pl":
                    returnValue = _pl.ToString();
                    break;
            }
        return returnValue;
        }

        /// <summary>
        /// Builds one "{code : value} " entry per column in index order, each followed by a space,
        /// so the result always ends with a trailing space.
        /// </summary>
        public override string ToString() {
            string returnValue = string.Empty;
            returnValue += "{en : " + _en.ToString() + "} ";
            returnValue += "{fr : " + _fr.ToString() + "} ";
            returnValue += "{it : " + _it.ToString() + "} ";
            returnValue += "{de : " + _de.ToString() + "} ";
            returnValue += "{es : " + _es.ToString() + "} ";
            returnValue += "{pt-br : " + _pt_br.ToString() + "} ";
            returnValue += "{ru : " + _ru.ToString() + "} ";
            returnValue += "{zh-cn : " + _zh_cn.ToString() + "} ";
            returnValue += "{zh-tw : " + _zh_tw.ToString() + "} ";
            returnValue += "{pl : " + _pl.ToString() + "} ";
            return returnValue;
        }
    }
}
