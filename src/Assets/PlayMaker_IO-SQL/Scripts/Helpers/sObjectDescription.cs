/*
 * Abstract base whose subclasses fill an object name, a field-name list and a Type; GetFieldNames
 * hands out the list itself, not a copy.
 */
using System;
using System.Collections.Generic;

namespace VELRALIA
{
	public abstract class sObjectDescription
	{
		protected string _sObjectName;

		protected List<string> _FieldNames;

		protected Type _Trigger;

		public string GetSObjectName()
		{
			return this._sObjectName;
		}

		public List<string> GetFieldNames()
		{
			return this._FieldNames;
		}

		public Type Trigger
		{
			get
			{
				return this._Trigger;
			}
		}
	}
}
