// Stand-in for Unity's web request API (UnityEngine.Networking): a real multipart/form-data POST
// over System.Net.Http, sent on a background task, through the http_proxy setting when it is set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public interface IMultipartFormSection
	{
		string sectionName { get; }
		byte[] sectionData { get; }
	}

	public class MultipartFormDataSection : IMultipartFormSection
	{
		private string _name;
		private byte[] _data;

		public MultipartFormDataSection(string name, string data)
		{
			_name = name;
			_data = Encoding.UTF8.GetBytes(data);
		}

		public string sectionName { get { return _name; } }
		public byte[] sectionData { get { return _data; } }
	}

	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest
	{
		private string _url;
		private List<IMultipartFormSection> _sections;
		private List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

		public bool isError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; private set; }

		public static UnityWebRequest Post(string url, List<IMultipartFormSection> multipartFormSections)
		{
			UnityWebRequest www = new UnityWebRequest();
			www._url = url;
			www._sections = multipartFormSections;
			www.downloadHandler = new DownloadHandler();
			return www;
		}

		public void SetRequestHeader(string name, string value)
		{
			_headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public AsyncOperation Send()
		{
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (string.IsNullOrEmpty(proxy))
				proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			// The request runs on a thread-pool task, so isError, error, the response text and the
			// operation's isDone flag are written off the caller's thread.
			Task.Run(async () =>
			{
				HttpClientHandler handler = new HttpClientHandler();
				handler.UseProxy = !string.IsNullOrEmpty(proxy);
				if (handler.UseProxy)
					handler.Proxy = new WebProxy(proxy);
				using (HttpClient client = new HttpClient(handler))
				{
					// The 15-second limit is fixed here and reported as "Request timeout". Unity's
					// timeout defaults to none, so a slow server that Unity would keep waiting for
					// fails here.
					client.Timeout = TimeSpan.FromSeconds(15);
					try
					{
						MultipartFormDataContent form = new MultipartFormDataContent();
						foreach (IMultipartFormSection section in _sections)
							form.Add(new ByteArrayContent(section.sectionData), section.sectionName);
						HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _url);
						request.Content = form;
						foreach (KeyValuePair<string, string> header in _headers)
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						HttpResponseMessage response = await client.SendAsync(request);
						downloadHandler.text = await response.Content.ReadAsStringAsync();
						if ((int)response.StatusCode >= 400)
						{
							isError = true;
							error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
					catch (Exception ex)
					{
						isError = true;
						error = ex is TaskCanceledException ? "Request timeout" : ex.Message;
					}
				}
				op.progress = 1f;
				op.isDone = true;
			});
			return op;
		}
	}
}
