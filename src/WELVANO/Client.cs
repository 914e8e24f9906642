using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace WELVANO
{
	/// <summary>
	/// Client of the log server. Each call is a plain HTTP POST that returns once the server has
	/// answered; no server or an error status throws.
	/// </summary>
	public class Client
	{
		static readonly HttpClient http = new HttpClient();

		string serverUrl;
		string filePath;
		string fileName;

		public Client(string serverUrl, string filePath, string fileName)
		{
			this.serverUrl = serverUrl;
			this.filePath = filePath;
			this.fileName = fileName;
		}

		/// <summary>
		/// Sends the bytes of filePath, named fileName in the Content-Disposition header.
		/// </summary>
		public void SendFile()
		{
			ByteArrayContent content = new ByteArrayContent(File.ReadAllBytes(filePath));
			content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = fileName };
			Post(serverUrl, content);
		}

		public static void SendLogToServer(string serverUrl, string log)
		{
			Post(serverUrl, new StringContent(log));
		}

		static void Post(string url, HttpContent content)
		{
			using (HttpResponseMessage response = http.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = content }))
			{
				response.EnsureSuccessStatusCode();
			}
		}
	}
}
