/*
 * Loads game assets through the Rcs Assets service in a chain of callbacks. Initialize runs as a
 * coroutine: it downloads filelist.csv and parses it into rows, downloads every row marked Preload
 * and keeps their local paths, then requests metadata for the remaining rows. It polls each frame
 * until the chain sets finished, then passes the result to its callback. FilePath returns the
 * local path of a preloaded file, and FileUrl returns the CDN URL from metadata. The asset service
 * is static and is disposed when the object is destroyed.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Rcs;
using Application = UnityEngine.Application;
using SYRIVO.GameShared;

public class AssetServer : SingletonBehaviour<AssetServer>
{
	/// <summary>
	/// Static, so Initialize reuses an existing service and creates one only when the field is
	/// null.
	/// </summary>
	private static Assets m_assetService;
	private Dictionary<string, Meta> m_meta;
	private Dictionary<string, string> m_loadedAssetLocalNames;

	private DataTable<FileListDataRow> m_preloadFilelist;

	public string DownloadStatus = string.Empty;

	private void OnDestroy()
	{
		if(!(m_assetService == null))
		{
			m_assetService.Dispose();
			m_assetService = null;
		}
	}



	public IEnumerator Initialize(Action<bool> callback)
	{
		bool finished = false;
		bool result = false;
		if(m_assetService == null)
		{
			m_assetService = new Assets(GameClient.Instance.HatchSession);
		}
		
		// initialize our preload table
		m_loadedAssetLocalNames = new Dictionary<string, string>();
		
		// Load the filelist
		List<string> files = new List<string>();
		// The file list is fetched on its own first because its rows decide what else is
		// downloaded.
		files.Add ("filelist.csv");
		// Each stage starts the next only on success. Any failure sets result to false and
		// finished to true, which ends the wait loop below.
		Download (files, (status, localfilenames) => {
			if (status) {
				string filelist = System.IO.File.ReadAllText (localfilenames ["filelist.csv"]);
				m_preloadFilelist = new DataTable<FileListDataRow> (filelist);
				PreloadFiles (filelistloadingstatus => {
					if (filelistloadingstatus) {
						PreloadMetadata(metadataStatus => {
							result = metadataStatus;
							finished = true;
						});

					} else {
						result = false;
						finished = true;
					}
				});
			} else {
				finished = true;
				result = false;
			}
		});
		while(!finished) {
			yield return new WaitForEndOfFrame();
		}

		callback(result);
	}

	private void PreloadFiles (Action<bool> callback)
	{
		List<string> preloadFiles = new List<string> ();
		List<string> otherFiles = new List<string> ();
		foreach (FileListDataRow row in m_preloadFilelist) {
			if (row.Preload) {
				preloadFiles.Add (row.File);
			} else {
				otherFiles.Add (row.File);
			}
		}

		Download (preloadFiles, (bool status, Dictionary<string, string> dictionary) =>{
			if (status) {
				// Replaces the map wholesale, so FilePath finds only preloaded files and not
				// filelist.csv itself.
				m_loadedAssetLocalNames = dictionary;
				callback (true);
			} else {
				Logging.Log ("Some assets could not be loaded");
				callback(false);
			}
		});
	}

	private void PreloadMetadata (Action<bool> callback)
	{
		List<string> files = new List<string> ();
		foreach (FileListDataRow row in m_preloadFilelist) {
			if (!row.Preload) {
				string filename = row.File;
				// Bundles are requested with a platform suffix, e.g. "ui" on Android becomes
				// "ui_Android".
				if (row.Type == "bundle") {
					filename = filename + "_" + Application.platform;
				}
				files.Add (filename);
			}
		}
		// With no non-preload rows the service is not called, and m_meta is set empty so FileUrl
		// can still look things up.
		if (files.Count > 0) {
			DownloadMetaInformation (files, (bool status, Dictionary<string, Meta> dictionary) => {
				if (status) {
					m_meta = dictionary;
					callback (true);
				} else {
					Logging.Log ("Some assets could not be loaded");
					callback (false);
				}
			});
		} else {
			m_meta = new Dictionary<string, Meta>();
			callback (true);
		}
	}

	private void ProgressCallback (Dictionary<string, string> downloaded, List<string> loading, double totalToDownload, double nowDownloaded)
	{
		// E.g. "512/2048".
		DownloadStatus = nowDownloaded + "/" + totalToDownload;
	}

	public class FileListDataRow : BaseRow
	{
		public string File;
		public string Type;
		public bool Preload;
	}

	/// <summary>
	/// On success, copies the returned paths into a new dictionary keyed by requested name. On
	/// failure, logs the missing names and passes null with false.
	/// </summary>
	public void Download (List<string> files, Action<bool, Dictionary<string, string>> callback)
	{
		m_assetService.Load (files, 
			(Dictionary<string, string> assets) => {
			Dictionary<string, string> result = new Dictionary<string, string> ();
			foreach (string path in assets.Keys) {
				result [path] = assets [path];
			}
			callback (true, result);
		},
			(List<string> list, List<string> missing, Assets.ErrorCode status, string message) => {
			TestDevice.ServerLog ("Assets", TestDevice.LogLevel.Fault, "Unable to load assets: " + message + " " + string.Join (",", missing.ToArray ()));
			Debug.LogError ("Unable to load assets: " + message + " " + string.Join (",", missing.ToArray ()));
			callback (false, null);
		},
			ProgressCallback);
	}

	public void DownloadMetaInformation (List<string> files, Action<bool, Dictionary<string, Meta>> callback)
	{
		m_assetService.LoadMetadata (files, (Dictionary<string, Assets.Info> assets) => {
			Dictionary<string, Meta> result = new Dictionary<string, Meta> ();
			foreach (string path in assets.Keys) {
				Meta meta = new Meta ();
				meta.hash = assets [path].Hash;
				meta.url = assets [path].CdnUrl;
				meta.size = assets [path].Size;
				meta.loaded = false;
				// Strips the platform suffix to match the file-list name, e.g. "ui_Android" back
				// to "ui", so metadata is keyed and looked up by that base name. Paths with no
				// matching row are warned about and left out.
				string part_basename = path.Replace ("_" + Application.platform, string.Empty);
				FileListDataRow iteminfo = m_preloadFilelist.Data.Find (x => x.File == part_basename);
				if (iteminfo == null) {
					Debug.LogWarning ("File found which was not requested: " + path);
				} else {
					if (iteminfo.Type == "bundle") {
						meta.assetBundle = true;
					}
					result [part_basename] = meta;
				}
			}
			// Reports success even when some returned paths were left out.
			callback (true, result);
		},
			(List<string> list, List<string> missing, Assets.ErrorCode status, string message) => {
			TestDevice.ServerLog ("Assets", TestDevice.LogLevel.Fault, "Unable to load asset metadata: " + message + " " + string.Join (",", missing.ToArray ()));
			Debug.LogWarning ("Unable to load asset metadata: " + message + " " + string.Join (",", missing.ToArray ()));
			callback (false, null);
		}
		);
	}






	public class Meta {
		public string url;
		public long size;
		public string hash;
		public bool loaded;
		public bool assetBundle;

	}

	public string FilePath(string file)
	{
		string result = null;
		if (m_loadedAssetLocalNames.TryGetValue (file, out result)) {
			return result;
		}
		return null;
	}

	/// <summary>
	/// Returns the text "FILE_NOT_AVAILABLE" rather than null when a file has no metadata.
	/// </summary>
	public string FileUrl(string file)
	{
		Meta result = null;
		if (m_meta.TryGetValue (file, out result)) {
			return result.url;
		}
		return "FILE_NOT_AVAILABLE";
	}
}
