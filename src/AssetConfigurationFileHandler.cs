using System.IO;
using SYRIVO.GameShared;

/// <summary>
/// The client's configuration files: those the asset service downloaded at startup (AssetServer).
/// </summary>
public class AssetConfigurationFileHandler : IConfigurationFileHandler
{
	public string Load(string fileName)
	{
		return File.ReadAllText(AssetServer.Instance.FilePath(fileName));
	}
}
