// Stand-in for Unity (UnityEngine.MonoBehaviour): script base; lifecycle state, coroutines and Invoke are run by UnityHost.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_OnEnableCalled, m_Started;



		public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { if (routine != null) UnityHost.StopCoroutines(this, routine, null); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) UnityHost.StopCoroutines(this, null, routine); }
		public void StopCoroutine(string methodName) { UnityHost.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { UnityHost.StopCoroutines(this, null, null); }

		public void Invoke(string methodName, float time) { UnityHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { UnityHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { UnityHost.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return UnityHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return UnityHost.IsInvoking(this, methodName); }
	}
}
