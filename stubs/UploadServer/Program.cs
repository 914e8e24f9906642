// Stand-in for the log server that WELVANO.Client sends to, which is not here. Started with a loopback
// prefix (such as http://127.0.0.1:8080/) and a folder, it stores each upload that names a file in its
// Content-Disposition header in the folder under that name, appends every other request's text as a
// line to log.txt there, and prints one line per request.
using System;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

class UploadServer
{
	static void Main(string[] args)
	{
		string folder = Directory.CreateDirectory(args[1]).FullName;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(args[0]);
		listener.Start();
		Console.WriteLine("listening on " + args[0]);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			MemoryStream body = new MemoryStream();
			context.Request.InputStream.CopyTo(body);
			string disposition = context.Request.Headers["Content-Disposition"];
			string name = disposition == null ? null : ContentDispositionHeaderValue.Parse(disposition).FileName;
			if (name != null)
			{
				name = Path.GetFileName(name.Trim('"'));
				File.WriteAllBytes(Path.Combine(folder, name), body.ToArray());
				Console.WriteLine("file " + name + " " + body.Length + " bytes");
			}
			else
			{
				File.AppendAllText(Path.Combine(folder, "log.txt"), Encoding.UTF8.GetString(body.ToArray()) + "\n");
				Console.WriteLine("log " + body.Length + " bytes");
			}
			context.Response.Close();
		}
	}
}
