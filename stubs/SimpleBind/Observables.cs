// Stand-in for SimpleBind (SimpleBind.Common: ObservableString, ObservableGameObject): values a binding's settings are given in.
using UnityEngine;

namespace SimpleBind.Common
{
	public class Observable<T>
	{
		public T Value;

		public Observable(T value)
		{
			Value = value;
		}
	}

	public class ObservableString : Observable<string>
	{
		public ObservableString(string value) : base(value)
		{
		}
	}

	public class ObservableGameObject : Observable<GameObject>
	{
		public ObservableGameObject(GameObject value) : base(value)
		{
		}
	}
}
