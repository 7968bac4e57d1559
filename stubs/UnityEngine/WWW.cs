// Stand-in for Unity's UnityEngine (not the real engine): WWW is a real asynchronous GET (HttpClient, http_proxy honoured; file:// read from disk).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		readonly string url;
		readonly Task task;
		byte[] bytes;
		string err;

		public WWW(string url) {
			this.url = url;
			task = Task.Run(Fetch);
		}

		async Task Fetch() {
			try {
				Uri uri = new Uri(url);
				if (uri.IsFile) {
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				string proxy = Environment.GetEnvironmentVariable(uri.Scheme == "https" ? "https_proxy" : "http_proxy");
				if (string.IsNullOrEmpty(proxy))
					proxy = Environment.GetEnvironmentVariable(uri.Scheme == "https" ? "HTTPS_PROXY" : "HTTP_PROXY");
				HttpClientHandler handler = new HttpClientHandler();
				handler.UseProxy = !string.IsNullOrEmpty(proxy);
				if (handler.UseProxy)
					handler.Proxy = new WebProxy(proxy.Contains("://") ? proxy : "http://" + proxy);
				using (HttpClient client = new HttpClient(handler)) {
					HttpResponseMessage res = await client.GetAsync(uri);
					bytes = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode)
						err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				err = e.Message;
			}
		}

		public bool isDone {
			get { return task.IsCompleted; }
		}

		public float progress {
			// Only 0 or 1 here; Unity's progress climbs between them as the data arrives.
			get { return isDone ? 1f : 0f; }
		}

		public string error {
			get { return isDone ? err : null; }
		}

		public string text {
			get { return isDone && bytes != null ? new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF') : ""; }
		}

		/// <summary>
		/// Ignores threeD and the downloaded bytes, giving an empty clip named after the URL; Unity
		/// decodes the audio.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD) {
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(url);
			return clip;
		}
	}
}
