// Stand-in for the cloud object storage that CloudUploadHelper.Upload sends to: stores each PUT body
// whose X-Auth-Token header holds the token. Usage: StorageServer.exe <prefix> <folder> <token>
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace StorageServer
{
	public class StorageServer
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string folder;
		private readonly string token;

		public StorageServer(string prefix, string folder, string token)
		{
			listener.Prefixes.Add(prefix);
			this.folder = folder;
			this.token = token;
		}

		public static void Main(string[] args)
		{
			new StorageServer(args[0], args[1], args[2]).Start();
			Console.WriteLine("Storing PUTs to " + args[0] + " in " + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				context.Response.StatusCode = Store(context.Request);
				context.Response.Close();
			}
		}

		private int Store(HttpListenerRequest request)
		{
			if (request.HttpMethod != "PUT")
				return 405;
			if (request.Headers["X-Auth-Token"] != token)
				return 401;
			string path = Path.Combine(folder, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/'));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream file = File.Create(path))
				request.InputStream.CopyTo(file);
			return 201;
		}
	}
}
