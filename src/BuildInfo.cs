using System;

/// <summary>
/// Facts about this build, set in the scene.
/// </summary>
public class BuildInfo : SingletonPersistentBehaviour<BuildInfo> {

	[Serializable]
	public class BuildData {
		/// <summary>
		/// The store this build is distributed through, as the identity service names it.
		/// </summary>
		public string distributionChannel;
	}

	public BuildData Data = new BuildData();
}
