// Stand-in for Unity's UnityEngine API: WWW and WWWForm (real HTTP through HttpClient; done from the frame after its answer)
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public WWWForm() { }

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	// The request runs on the thread pool, with no time-out of its own, as in Unity. At the start of each
	// frame the engine gives it a short wait for its answer, two seconds in all from its start: an answer
	// from the local server is seen on the frame after the request (runs repeat frame for frame), while a
	// server slower than that leaves the frames running and isDone false until the frame after its answer.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		static readonly TimeSpan s_wait = TimeSpan.FromSeconds(2);

		readonly string m_url;
		readonly DateTime m_waitUntil = DateTime.UtcNow + s_wait;
		Task<Result> m_task;
		Result m_result;
		bool m_done;
		Texture2D m_texture;

		sealed class Result
		{
			public byte[] bytes = new byte[0];
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		public WWW(string url) : this(url, (HttpContent)null) { }

		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.m_fields)) { }

		WWW(string url, HttpContent content)
		{
			m_url = url;
			m_task = Task.Run(() => Fetch(url, content));
			Engine.s_requests.Add(this);
		}

		static async Task<Result> Fetch(string url, HttpContent content)
		{
			Result r = new Result();
			try
			{
				HttpResponseMessage response = content == null ? await s_client.GetAsync(url) : await s_client.PostAsync(url, content);
				r.bytes = await response.Content.ReadAsByteArrayAsync();
				r.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
				foreach (var h in response.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (var h in response.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if (!response.IsSuccessStatusCode) r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				r.error = (e.InnerException ?? e).Message;
			}
			return r;
		}

		// called by the engine at the start of a frame; true once the answer is in
		internal bool Complete()
		{
			TimeSpan left = m_waitUntil - DateTime.UtcNow;
			if (!m_task.Wait(left > TimeSpan.Zero ? left : TimeSpan.Zero)) return false;
			m_result = m_task.Result;
			m_done = true;
			return true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_result.error : null; } }
		public byte[] bytes { get { return m_done ? m_result.bytes : new byte[0]; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_result.bytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_result.headers : new Dictionary<string, string>(); } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
					m_texture.LoadImage(bytes);
				}
				return m_texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null) tex.LoadImage(bytes);
		}

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		public void Dispose()
		{
			Engine.s_requests.Remove(this);
		}
	}
}
