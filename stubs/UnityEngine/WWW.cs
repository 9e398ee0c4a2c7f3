// Stand-in for the host engine's UnityEngine.WWW: a real HTTP request (HttpClient) that a coroutine can wait on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_isDone;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }

		// A POST when postData is given, else a GET; the headers go with it (an empty Content-Type is left out).
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						if (request.Content != null && h.Value != "")
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					var headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_responseHeaders = headers;
					if (!response.IsSuccessStatusCode)
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
			}
			m_isDone = true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_isDone; } }
		/// <summary>
		/// Only 0 before the response is read and 1 after it; Unity's WWW reports the fraction
		/// downloaded in between.
		/// </summary>
		public float progress { get { return m_isDone ? 1f : 0f; } }
		public byte[] bytes { get { return m_isDone ? m_bytes : new byte[0]; } }
		public string text { get { return m_isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public string error { get { return m_isDone ? m_error : null; } }
		public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return m_isDone ? m_responseHeaders : new Dictionary<string, string>(); } }
		public override bool keepWaiting { get { return !m_isDone; } }

		public void Dispose() { if (!m_isDone) m_cancel.Cancel(); }
	}
}
