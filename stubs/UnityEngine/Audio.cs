// Stand-in for the host engine's UnityEngine.AudioSource and AudioClip: the source keeps its clip and volume; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public void Play() { }
	}
}
