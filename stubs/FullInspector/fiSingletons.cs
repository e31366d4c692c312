// Stand-in for FullInspector (FullInspector.Internal): one shared instance per serializer type.
using System;
using System.Collections.Generic;

namespace FullInspector.Internal
{
	public static class fiSingletons
	{
		static readonly Dictionary<Type, object> s_Instances = new Dictionary<Type, object>();

		public static T Get<T>() where T : new()
		{
			lock (s_Instances)
			{
				object instance;
				if (!s_Instances.TryGetValue(typeof(T), out instance))
					s_Instances[typeof(T)] = instance = new T();
				return (T)instance;
			}
		}
	}
}
