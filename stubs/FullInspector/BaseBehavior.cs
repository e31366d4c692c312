// Stand-in for FullInspector (FullInspector.BaseBehavior, BaseObject): base classes whose extra serialization is left to the Unity stand-in's cloning.
using System;
using UnityEngine;

namespace FullInspector
{
	public class BaseBehavior : MonoBehaviour
	{
		protected virtual void Awake() { }
	}

	[Serializable]
	public class BaseObject { }
}
