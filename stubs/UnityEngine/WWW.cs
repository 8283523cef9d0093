// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over HttpClient. The standard http_proxy
// setting decides where the code's fixed hosts are reached; file:// URLs and plain paths read local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent multi = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) multi.Add(new StringContent(f.Value), f.Key);
			foreach (KeyValuePair<string, byte[]> f in files) multi.Add(new ByteArrayContent(f.Value), f.Key, f.Key + ".dat");
			return multi;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] _bytes;
		string _error;

		public string url { get; private set; }
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					HttpResponseMessage response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.Content());
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
					else _bytes = body;
				}
				else _bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			}
			catch (Exception e) { _error = e.Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Jumps from 0 to 1 with no steps between, unlike Unity, which reports the download's
		/// fraction.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { Wait(); return _bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}
		public AudioClip audioClip { get { return GetAudioClip(true); } }
		public AudioClip GetAudioClip(bool threeD) { return AudioClip.FromWav(Path.GetFileNameWithoutExtension(url), bytes); }
		void Wait() { task.Wait(); }
		/// <summary>
		/// Does nothing here, so a running fetch goes on, unlike Unity, which stops the download
		/// and frees its data.
		/// </summary>
		public void Dispose() { }
	}
}
