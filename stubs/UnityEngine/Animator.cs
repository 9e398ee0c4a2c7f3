// Stand-in for the host engine's UnityEngine.Animator: keeps its parameters and controller; its one state plays from the time the animator was made, one second long.
// A clip given an end event (a method name) sends it to its object's components one second after the trigger that starts the clip.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		readonly float m_startTime = Time.time;
		readonly Dictionary<string, string> m_endEvents = new Dictionary<string, string>();
		string m_endEvent;
		float m_endTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) { m_bools[name] = value; }
		public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool value) && value; }

		// A trigger stays set, as it would until a transition uses it; none does here.
		public void SetTrigger(string name)
		{
			m_triggers.Add(name);
			if (m_endEvents.TryGetValue(name, out string method))
			{
				m_endEvent = method; // one clip plays at a time: a newer one replaces the end still to come
				m_endTime = Time.time + 1f;
			}
		}

		// Not the engine's: what the clip assets' animation events would give, set by the scene's builder.
		public void AddClipEndEvent(string method, params string[] triggers)
		{
			foreach (string trigger in triggers)
				m_endEvents[trigger] = method;
		}

		void Update()
		{
			if (m_endEvent == null || Time.time < m_endTime)
				return;
			string method = m_endEvent;
			m_endEvent = null;
			foreach (Component c in GetComponents<Component>())
				Host.Call(c, method, null);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = Time.time - m_startTime, length = 1f };
		}

		// The engine's parameter hash: CRC-32 of the name, the same in every run.
		public static int StringToHash(string name)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(name);
			return (int)Crc32.Compute(bytes, 0, bytes.Length);
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
