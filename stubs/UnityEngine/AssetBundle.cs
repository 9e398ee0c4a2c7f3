// Stand-in for the host engine's UnityEngine.AssetBundle and Resources: a bundle's contents can't be read here, so a loaded bundle holds no main asset.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }

		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Resources
	{
		// Nothing is loaded, so there is nothing to unload; the operation is done at once.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_isDone = true }; }
	}
}
