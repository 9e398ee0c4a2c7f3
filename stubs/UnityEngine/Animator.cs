// Stand-in for the host engine's UnityEngine.Animator: keeps its parameters and controller; its one state plays from the time the animator was made, one second long.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		readonly float m_startTime = Time.time;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetBool(string name, bool value) { m_bools[name] = value; }
		public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool value) && value; }

		// A trigger stays set, as it would until a transition uses it; none does here.
		public void SetTrigger(string name) { m_triggers.Add(name); }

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
