// Stand-in for the Unity engine: WWW (real HTTP through HttpClient) and Network.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data;
		string errorText;
		Texture2D tex;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					var uri = new Uri(url);
					if (uri.Scheme == "file") data = System.IO.File.ReadAllBytes(uri.LocalPath);
					else if (uri.Scheme == "http" || uri.Scheme == "https")
					{
						var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
						if (postData != null) req.Content = new ByteArrayContent(postData);
						if (headers != null)
							foreach (var h in headers)
								if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
						using var resp = await client.SendAsync(req);
						data = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) errorText = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
					else errorText = "Unsupported URL";
				}
				catch (Exception e) { errorText = e.InnerException?.Message ?? e.Message; }
				finally { done = true; }
			});
		}

		public string url { get; }
		public bool isDone => done;
		/// <summary>
		/// Progress jumps from 0 to 1 on completion in this stub, unlike Unity, which reports
		/// fractional download progress in between.
		/// </summary>
		public float progress => done ? 1f : 0f;
		public string error => done ? errorText : null;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public Texture2D texture
		{
			get
			{
				if (!done || errorText != null || data == null) return null;
				if (tex == null) { tex = new Texture2D(2, 2) { name = url }; tex.LoadImage(data); }
				return tex;
			}
		}
		public override bool keepWaiting => !done;
		public void Dispose() { }

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}

	public struct NetworkPlayer
	{
		/// <summary>
		/// The address is fixed in this stub, while Unity reports the machine's own address.
		/// </summary>
		public string ipAddress => "127.0.0.1";
	}

	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}
}
