// Stand-in for the host engine's UnityEngine.MonoBehaviour: the scripts' base class, with Invoke by name and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Host.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)Host.CallByName(this, methodName, value, true);
			return Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(Coroutine routine) { Host.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, c => c.m_routine == routine); }
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Host.StopCoroutines(this, c => true); }

	}
}
