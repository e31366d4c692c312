// Stand-in for SimpleBind (SimpleBind.DataBinding): a binding between a source and a target member, each reached as
// GameObject -> component by type name -> dotted path of fields/properties, kept equal each frame through an optional converter.
using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleBind.Common;
using UnityEngine;

namespace SimpleBind.DataBinding
{
	public enum BindingDirections
	{
		SourceToTarget,
		TargetToSource,
		Both,
	}

	public interface IValueConverter
	{
		object ConvertToTarget(object value, Type targetType, object parameter);
		object ConvertToSource(object value, Type sourceType, object parameter);
	}

	public class BindingEndpoint
	{
		public ObservableGameObject Object;
		public ObservableString ComponentName;
		public ObservableString Path;

		// The object holding the last member of the path, and that member.
		internal bool Resolve(out object holder, out MemberInfo member)
		{
			holder = null;
			member = null;
			if (Object == null || Object.Value == null || ComponentName == null || Path == null || string.IsNullOrEmpty(Path.Value))
				return false;
			object o = null;
			foreach (Component c in Object.Value.GetComponents<Component>())
			{
				if (c != null && (c.GetType().Name == ComponentName.Value || c.GetType().FullName == ComponentName.Value))
				{
					o = c;
					break;
				}
			}
			string[] names = Path.Value.Split('.');
			for (int i = 0; o != null && i < names.Length; i++)
			{
				MemberInfo m = (MemberInfo)o.GetType().GetProperty(names[i]) ?? o.GetType().GetField(names[i]);
				if (m == null)
					return false;
				if (i == names.Length - 1)
				{
					holder = o;
					member = m;
					return true;
				}
				o = Get(o, m);
			}
			return false;
		}

		internal static object Get(object holder, MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).GetValue(holder, null) : ((FieldInfo)m).GetValue(holder);
		}

		internal static void Set(object holder, MemberInfo m, object value)
		{
			if (m is PropertyInfo)
				((PropertyInfo)m).SetValue(holder, value, null);
			else
				((FieldInfo)m).SetValue(holder, value);
		}

		internal static Type TypeOf(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
		}
	}

	public class Binding
	{
		public List<BindingEndpoint> SourceEndpoints = new List<BindingEndpoint> { new BindingEndpoint() };
		public List<BindingEndpoint> TargetEndpoints = new List<BindingEndpoint> { new BindingEndpoint() };
		public BindingDirections BindingDirection = BindingDirections.SourceToTarget;
		public ObservableString ConverterName;
		public ObservableString ConverterParameter;

		object m_LastSource, m_LastTarget;
		IValueConverter m_Converter;
		string m_ConverterType;

		IValueConverter Converter()
		{
			string name = ConverterName != null ? ConverterName.Value : null;
			if (name != m_ConverterType)
			{
				m_ConverterType = name;
				m_Converter = null;
				if (!string.IsNullOrEmpty(name))
				{
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					{
						Type t = a.GetType(name);
						if (t != null)
						{
							m_Converter = (IValueConverter)Activator.CreateInstance(t);
							break;
						}
					}
				}
			}
			return m_Converter;
		}

		// Copies the side that changed since the last call onto the other; the source wins when both did.
		public void Update()
		{
			object sh, th;
			MemberInfo sm, tm;
			if (SourceEndpoints.Count == 0 || TargetEndpoints.Count == 0
				|| !SourceEndpoints[0].Resolve(out sh, out sm) || !TargetEndpoints[0].Resolve(out th, out tm))
				return;
			object source = BindingEndpoint.Get(sh, sm);
			object target = BindingEndpoint.Get(th, tm);
			IValueConverter converter = Converter();
			object parameter = ConverterParameter != null ? ConverterParameter.Value : null;
			if (BindingDirection != BindingDirections.TargetToSource && !Equals(source, m_LastSource))
			{
				target = converter != null ? converter.ConvertToTarget(source, BindingEndpoint.TypeOf(tm), parameter) : source;
				BindingEndpoint.Set(th, tm, target);
			}
			else if (BindingDirection != BindingDirections.SourceToTarget && !Equals(target, m_LastTarget))
			{
				source = converter != null ? converter.ConvertToSource(target, BindingEndpoint.TypeOf(sm), parameter) : target;
				BindingEndpoint.Set(sh, sm, source);
			}
			m_LastSource = source;
			m_LastTarget = target;
		}
	}

	public class BindingBehaviour : MonoBehaviour
	{
		public Binding Binding = new Binding();

		void LateUpdate()
		{
			Binding.Update();
		}
	}

	public class BindingContext : MonoBehaviour
	{
		public object Value { get; set; }
	}
}
