// Stand-in for the Rcs SDK's asset service (Rcs.Assets): serves the requested files from a local folder, by default the streaming assets, and tells their hash, URL and size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Rcs
{
	public class Assets
	{
		public enum ErrorCode { FileNotFound }

		public class Info
		{
			public string Hash;
			public string CdnUrl;
			public long Size;
		}

		public delegate void ErrorCallback(List<string> files, List<string> missing, ErrorCode status, string message);

		public delegate void ProgressCallback(Dictionary<string, string> loaded, List<string> loading, double totalBytes, double loadedBytes);

		// The folder the files are served from; null for UnityEngine.Application.streamingAssetsPath.
		public static string Folder;

		bool m_disposed;

		public Assets(Session session)
		{
		}

		// Gives the local path of each file, or fails naming the files that are not there.
		public void Load(List<string> files, Action<Dictionary<string, string>> onSuccess, ErrorCallback onError, ProgressCallback onProgress)
		{
			Answer(files, onError, () =>
			{
				Dictionary<string, string> loaded = new Dictionary<string, string>();
				List<string> loading = new List<string>(files);
				double total = 0, done = 0;
				foreach (string file in files)
					total += new FileInfo(PathOf(file)).Length;
				foreach (string file in files)
				{
					loaded[file] = PathOf(file);
					loading.Remove(file);
					done += new FileInfo(PathOf(file)).Length;
					if (onProgress != null)
						onProgress(loaded, loading, total, done);
				}
				onSuccess(loaded);
			});
		}

		public void LoadMetadata(List<string> files, Action<Dictionary<string, Info>> onSuccess, ErrorCallback onError)
		{
			Answer(files, onError, () =>
			{
				Dictionary<string, Info> infos = new Dictionary<string, Info>();
				foreach (string file in files)
				{
					string path = PathOf(file);
					using (MD5 md5 = MD5.Create())
					using (FileStream stream = File.OpenRead(path))
					{
						infos[file] = new Info
						{
							Hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant(),
							CdnUrl = new Uri(Path.GetFullPath(path)).AbsoluteUri,
							Size = stream.Length,
						};
					}
				}
				onSuccess(infos);
			});
		}

		// Answers no more requests.
		public void Dispose()
		{
			m_disposed = true;
		}

		static string PathOf(string file)
		{
			return Path.Combine(Folder ?? UnityEngine.Application.streamingAssetsPath, file);
		}

		// Runs found, or fails naming the missing files, when the SDK is pumped.
		void Answer(List<string> files, ErrorCallback onError, Action found)
		{
			Application.Answer(() =>
			{
				if (m_disposed)
					return;
				List<string> missing = files.FindAll(f => !File.Exists(PathOf(f)));
				if (missing.Count > 0)
					onError(files, missing, ErrorCode.FileNotFound, "Files not found: " + string.Join(", ", missing.ToArray()));
				else
					found();
			});
		}
	}
}
