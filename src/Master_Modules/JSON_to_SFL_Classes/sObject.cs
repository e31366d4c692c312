using System;
using System.Collections.Generic;

namespace VELRALIA
{
	// A record of one of the VELRALIA tables; knows which of its fields were given (set or loaded), so DML.Update keeps the stored values of the others.
	public abstract class sObject
	{
		protected HashSet<string> _InitializedFields = new HashSet<string>();
		private string _sObjectName;
		private Nullable<int> _Id;
		private Nullable<DateTime> _CreatedDateTime;
		private Nullable<DateTime> _LastModifiedDateTime;

		public sObject(Dictionary<string, object> pValues)
		{
			if (pValues != null)
			{
				foreach (KeyValuePair<string, object> pair in pValues)
				{
					Set(pair.Key, pair.Value);
				}
			}
		}

		public Nullable<int> Id
		{
			get { return _Id; }
			set
			{
				_InitializedFields.Add("Id");
				_Id = value;
			}
		}

		public Nullable<DateTime> CreatedDateTime
		{
			get { return _CreatedDateTime; }
			set
			{
				_InitializedFields.Add("CreatedDateTime");
				_CreatedDateTime = value;
			}
		}

		public Nullable<DateTime> LastModifiedDateTime
		{
			get { return _LastModifiedDateTime; }
			set
			{
				_InitializedFields.Add("LastModifiedDateTime");
				_LastModifiedDateTime = value;
			}
		}

		protected void SetsObjectName(string pName)
		{
			_sObjectName = pName;
		}

		public string GetsObjectName()
		{
			return _sObjectName;
		}

		public bool IsInitialized(string pFieldName)
		{
			return _InitializedFields.Contains(pFieldName);
		}

		public abstract object Get(string pFieldName);

		public abstract void Set(string pFieldName, object pValue);

		public abstract Dictionary<string, object> ToDictionary();

		public abstract sObjectDescription GetsObjectDescription();
	}
}
