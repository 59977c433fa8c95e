// Stand-in for the Unity engine's web classes (WWW, WWWForm, Caching) and asset bundles: real HTTP
// through HttpClient, asynchronous, polled by coroutines; a bundle is a zip of named entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(60) };
		readonly Task task;
		byte[] body = new byte[0];
		string mError;
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable requestHeaders)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (requestHeaders != null)
				foreach (DictionaryEntry h in requestHeaders)
				{
					string key = h.Key.ToString(), value = Convert.ToString(h.Value);
					if (request.Content != null && key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(key);
						request.Content.Headers.TryAddWithoutValidation(key, value);
					}
					else request.Headers.TryAddWithoutValidation(key, value);
				}
			task = Send(request);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var h = new Dictionary<string, string>();
					foreach (var pair in response.Headers.Concat(response.Content.Headers))
						h[pair.Key.ToUpperInvariant()] = string.Join(", ", pair.Value);
					headers = h;
					if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached here, while Unity keeps the bundle in its
		/// cache by URL and version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }
		// As in the engine, a request is never done in the frame that made it.
		readonly int frame = Engine.FrameCount;
		public bool isDone { get { return task.IsCompleted && Engine.FrameCount > frame; } }
		/// <summary>
		/// Jumps from 0 to 1 on completion here, while Unity reports progress as the transfer goes.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? mError : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(0, 0);
				t.LoadImage(bytes);
				return t;
			}
		}
		public AssetBundle assetBundle { get { return isDone && mError == null ? new AssetBundle(bytes) : null; } }
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data
		{
			get
			{
				return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
			}
		}
		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	/// <summary>A zip whose entries are the bundle's named assets.</summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, KeyValuePair<string, byte[]>> entries = new Dictionary<string, KeyValuePair<string, byte[]>>();

		internal AssetBundle(byte[] zip)
		{
			using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in archive.Entries)
				{
					var ms = new MemoryStream();
					using (Stream s = e.Open()) s.CopyTo(ms);
					entries[Path.GetFileNameWithoutExtension(e.FullName)] = new KeyValuePair<string, byte[]>(Path.GetExtension(e.FullName), ms.ToArray());
				}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }
		/// <summary>An entry as the asked type: a component type reads the entry as a layout.</summary>
		public Object Load(string name, Type type)
		{
			if (!entries.TryGetValue(name, out var entry)) return null;
			string ext = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) ? ".prefab" : entry.Key;
			return Resources.AssetAs(Resources.FromFile(name, ext, entry.Value), type);
		}
		/// <summary>
		/// Empty here, while Unity frees the bundle's memory and, with true, also its loaded
		/// objects.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
