/*
 * Describes one field by its owning object name, field name and data type string, all set once by
 * the constructor and readable only.
 */
namespace VELRALIA
{
	public class sObjectFieldDescription
	{
		private string _sObjectName;

		private string _Name;

		private string _DataType;

		public sObjectFieldDescription(string pSObjectName, string pName, string pDataType)
		{
			this._sObjectName = pSObjectName;
			this._Name = pName;
			this._DataType = pDataType;
		}

		public string GetSObjectName()
		{
			return this._sObjectName;
		}

		public string Name
		{
			get
			{
				return this._Name;
			}
		}

		public string DataType
		{
			get
			{
				return this._DataType;
			}
		}
	}
}
