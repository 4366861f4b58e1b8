/*
 * Starts the built web-server stub as a child dotnet process on a free loopback port, optionally
 * seeded from a temporary state file, and sets PHOTOFINISH_WEB_URL so the game calls it. The
 * constructor returns only after the port accepts connections and one service call has been
 * answered. Call posts an action the way the game does, and Stop kills the process to simulate a
 * down server. Dispose also deletes the state file and restores the previous URL.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Runs the built stubs/WebServer on a free loopback port (with the state it is given) and points the game at it.
public sealed class WebServerFixture : IDisposable
{
	public readonly string Url;
	readonly Process process;
	readonly string stateFile;
	/// <summary>
	/// Read at construction, before the constructor replaces it, so Dispose can put it back.
	/// </summary>
	readonly string previousUrl = Environment.GetEnvironmentVariable("PHOTOFINISH_WEB_URL");

	public WebServerFixture(string stateJson = null)
	{
		// Port 0 makes the OS choose a free port, which is freed again for the server to bind.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;

		string arguments = "\"" + ServerPath() + "\" --urls " + Url;
		if (stateJson != null)
		{
			stateFile = Path.GetTempFileName();
			File.WriteAllText(stateFile, stateJson);
			arguments += " --state \"" + stateFile + "\"";
		}
		ProcessStartInfo start = new ProcessStartInfo("dotnet", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
		process = Process.Start(start);
		// Redirected output is read and discarded so the child's output pipe keeps draining.
		process.OutputDataReceived += (sender, e) => { };
		process.BeginOutputReadLine();
		WaitUntilListening(port);
		// A real call after the connect check makes sure the server answers requests, not just
		// accepts sockets.
		Call("tapjoy", "getpendingrewards", "{}");
		Environment.SetEnvironmentVariable("PHOTOFINISH_WEB_URL", Url);
	}

	// The server built beside these tests: stubs/WebServer/bin/<same configuration>/net10.0/WebServer.dll.
	static string ServerPath()
	{
		string dir = AppContext.BaseDirectory;
		// Release if the test binaries sit under a Release folder, otherwise Debug.
		string configuration = dir.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug";
		// Walks up parent folders until one contains stubs/WebServer.
		while (!Directory.Exists(Path.Combine(dir, "stubs", "WebServer")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		return Path.Combine(dir, "stubs", "WebServer", "bin", configuration, "net10.0", "WebServer.dll");
	}

	static void WaitUntilListening(int port)
	{
		// 200 tries 100 ms apart, about 20 s, before the TimeoutException.
		for (int i = 0; i < 200; i++)
		{
			try
			{
				using (TcpClient client = new TcpClient())
				{
					client.Connect(IPAddress.Loopback, port);
					return;
				}
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
		throw new TimeoutException("the web server did not start on port " + port);
	}

	// One action of a service, as the game sends it; the answer's JSON.
	public string Call(string service, string action, string payloadJson, string userId = "")
	{
		using (HttpClient http = new HttpClient())
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Url + "/" + service);
			request.Headers.Add("X-User-Id", userId);
			// payloadJson is inserted verbatim, so it must be valid JSON.
			request.Content = new StringContent("{\"action\":\"" + action + "\",\"payload\":" + payloadJson + "}", Encoding.UTF8, "application/json");
			return http.Send(request).Content.ReadAsStringAsync().Result;
		}
	}

	public void Stop()
	{
		// The check lets Dispose call Stop after an explicit Stop without killing twice.
		if (!process.HasExited)
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	public void Dispose()
	{
		Stop();
		process.Dispose();
		if (stateFile != null)
		{
			File.Delete(stateFile);
		}
		Environment.SetEnvironmentVariable("PHOTOFINISH_WEB_URL", previousUrl);
	}
}
