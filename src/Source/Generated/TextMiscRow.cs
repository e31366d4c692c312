/// WARNING - Generated code - do not edit by hand, use Tools/Google2u/Generate data code menu option instead!

namespace Google2u
{
	[System.Serializable]
	public class TextMiscRow : IGoogle2uRow
	{
		/// <summary>
		/// Translation to English
		/// </summary>
		public string _en; 
		/// <summary>
		/// Translation to French
		/// </summary>
		public string _fr; 
		/// <summary>
		/// Translation to Italian
		/// </summary>
		public string _it; 
		/// <summary>
		/// Translation to German
		/// </summary>
		public string _de; 
		/// <summary>
		/// Translation to Spanish
		/// </summary>
		public string _es; 
		/// <summary>
		/// Translation to Portuguese Brazilian
		/// </summary>
		public string _pt_br; 
		/// <summary>
		/// Translation to Russian
		/// </summary>
		public string _ru; 
		/// <summary>
		/// Translation to Simplified Chinese
		/// </summary>
		public string _zh_cn; 
		/// <summary>
		/// Translation to Traditional Chinese
		/// </summary>
		public string _zh_tw; 
		/// <summary>
		/// Translation to Polish
		/// </summary>
		public string _pl; 

		public TextMiscRow(	string __googlefu_id, 
												string __en, 
												string __fr, 
												string __it, 
												string __de, 
												string __es, 
												string __pt_br, 
												string __ru, 
												string __zh_cn, 
												string __zh_tw, 
												string __pl )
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
		}	//TextMiscRow constructor

		public int Length
		{
			get	
			{	
				return (10);		
			}
		}

		public string this[int i]
		{
			get
			{
				return GetStringDataByIndex(i);
			}
		}

		public string GetStringDataByIndex(int index)
		{
			string myStringData = string.Empty;

			switch(index)
			{
				case 0:
					myStringData = _en.ToString();
					break;
				case 1:
					myStringData = _fr.ToString();
					break;
				case 2:
					myStringData = _it.ToString();
					break;
				case 3:
					myStringData = _de.ToString();
					break;
				case 4:
					myStringData = _es.ToString();
					break;
				case 5:
					myStringData = _pt_br.ToString();
					break;
				case 6:
					myStringData = _ru.ToString();
					break;
				case 7:
					myStringData = _zh_cn.ToString();
					break;
				case 8:
					myStringData = _zh_tw.ToString();
					break;
				case 9:
					myStringData = _pl.ToString();
					break;
			}
			
			return(myStringData);
		}


		static private System.Collections.Generic.Dictionary<string, int> columnDictionary = null;

		public string GetStringData(string colID)
		{
			string myStringData = string.Empty;
			string myColID = colID.ToLower();
			if( myColID != null )
			{
						if( columnDictionary == null)
							{
								columnDictionary = new System.Collections.Generic.Dictionary<string, int>(10);
								columnDictionary.Add( "en", (int)0 );
								columnDictionary.Add( "fr", (int)1 );
								columnDictionary.Add( "it", (int)2 );
								columnDictionary.Add( "de", (int)3 );
								columnDictionary.Add( "es", (int)4 );
								columnDictionary.Add( "pt-br", (int)5 );
								columnDictionary.Add( "ru", (int)6 );
								columnDictionary.Add( "zh-cn", (int)7 );
								columnDictionary.Add( "zh-tw", (int)8 );
								columnDictionary.Add( "pl", (int)9 );
							}
					
							int myIndex;				
							if( columnDictionary.TryGetValue(myColID, out myIndex) )
								switch(myIndex)
								{
									case 0:
										myStringData = _en.ToString();
										break;
									case 1:
										myStringData = _fr.ToString();
										break;
									case 2:
										myStringData = _it.ToString();
										break;
									case 3:
										myStringData = _de.ToString();
										break;
									case 4:
										myStringData = _es.ToString();
										break;
									case 5:
										myStringData = _pt_br.ToString();
										break;
									case 6:
										myStringData = _ru.ToString();
										break;
									case 7:
										myStringData = _zh_cn.ToString();
										break;
									case 8:
										myStringData = _zh_tw.ToString();
										break;
									case 9:
										myStringData = _pl.ToString();
										break;
								}
			}
			
			return(myStringData);
		}	//GetStringData


		public override string ToString()
		{
			string myStringData = string.Empty;
			myStringData += "{en : " + _en.ToString() +"} ";
			myStringData += "{fr : " + _fr.ToString() +"} ";
			myStringData += "{it : " + _it.ToString() +"} ";
			myStringData += "{de : " + _de.ToString() +"} ";
			myStringData += "{es : " + _es.ToString() +"} ";
			myStringData += "{pt-br : " + _pt_br.ToString() +"} ";
			myStringData += "{ru : " + _ru.ToString() +"} ";
			myStringData += "{zh-cn : " + _zh_cn.ToString() +"} ";
			myStringData += "{zh-tw : " + _zh_tw.ToString() +"} ";
			myStringData += "{pl : " + _pl.ToString() +"} ";
			return (myStringData);
		}	//ToString

	}
}
