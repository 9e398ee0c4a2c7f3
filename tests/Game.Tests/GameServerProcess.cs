using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Game.Tests
{
    // Starts the game server stand-in (stubs/GameServer) on this machine, at the port the client's
    // LocalServer setting names, with the given options; Dispose stops it.
    public sealed class GameServerProcess : IDisposable
    {
        readonly Process m_process;

        public GameServerProcess(params string[] options)
        {
            // The server is built beside the tests: tests/Game.Tests/bin/... becomes stubs/GameServer/bin/...
            string dll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), Path.Combine("stubs", "GameServer")), "GameServer.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--port");
            start.ArgumentList.Add("8082");
            foreach (string option in options)
                start.ArgumentList.Add(option);
            m_process = Process.Start(start);
            string line = m_process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
            {
                Dispose();
                throw new InvalidOperationException("The game server stand-in did not start: " + line);
            }
            new Thread(() => m_process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        static readonly HttpClient s_http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8082") };

        // A request to the server as another client sends it; answers the whole answer (its data under "d").
        public static JObject Send(HttpMethod method, string path, string uid, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (uid != null)
                request.Headers.Add("uid", uid);
            if (body != null)
                request.Content = new StringContent(JObject.FromObject(body).ToString());
            return JObject.Parse(s_http.Send(request).Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            if (!m_process.HasExited)
                m_process.Kill();
            m_process.WaitForExit();
        }
    }
}
