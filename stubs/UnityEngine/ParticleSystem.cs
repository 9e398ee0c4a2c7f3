// Stand-in for the host engine's UnityEngine.ParticleSystem: emitting and playing show nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
		public void Play() { }
	}
}
