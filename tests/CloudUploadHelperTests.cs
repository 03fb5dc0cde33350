/*
 * Tests the helpers that turn log files into FileToSend items and upload them. They cover reading
 * a file's name and bytes, zipping a file a writer still holds open, and zipping a whole folder.
 * They also upload to a local StorageServer on a free loopback port, checking the returned
 * addresses and the stored bytes. Each test instance works in its own temp folder, which Dispose
 * deletes.
 */
using midaRex.Pos.Synchronization.FileUpload;
using midaRex.Pos.Synchronization.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace midaRex.Pos.Synchronization.Tests
{
	public class CloudUploadHelperTests : IDisposable
	{
		/// <summary>
		/// A fresh GUID-named folder per instance keeps tests from seeing each other's files; xUnit
		/// builds one instance per test and calls Dispose after it.
		/// </summary>
		private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose() => Directory.Delete(dir, true);

		private string Write(string name, string text)
		{
			string path = Path.Combine(dir, name);
			// Creates subfolders first, so names such as logs/a.log can be written.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		private static string ReadEntry(ZipArchive zip, string name)
		{
			using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void GetFileToSendByPath_ReadsNameAndBytes()
		{
			FileToSend file = CloudUploadHelper.GetFileToSendByPath(Write("a.log", "abc"));
			Assert.Equal("a.log", file.FileName);
			Assert.Equal(Encoding.UTF8.GetBytes("abc"), file.FileContent);
		}

		[Fact]
		public void ReadAndZip_ZipsAFileThatIsStillOpenForWriting()
		{
			string path = Path.Combine(dir, "sync.log");
			// FileShare.ReadWrite lets ReadAndZip open the file while this writer still holds it,
			// as with a log in use; Flush puts the six bytes on disk before the read.
			using (FileStream writer = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
			{
				writer.Write(Encoding.UTF8.GetBytes("logged"), 0, 6);
				writer.Flush();
				FileToSend file = CloudUploadHelper.ReadAndZip(path);
				// The archive is named after the file plus .zip, and it holds one entry under the
				// file's own name.
				Assert.Equal("sync.log.zip", file.FileName);
				using (ZipArchive zip = new ZipArchive(new MemoryStream(file.FileContent)))
					Assert.Equal("logged", ReadEntry(zip, "sync.log"));
			}
		}

		[Fact]
		public void ZipDirectory_ArchivesEveryFile()
		{
			Write("logs/a.log", "a");
			Write("logs/b.log", "b");
			string archive = Path.Combine(dir, "logs.zip");
			CloudUploadHelper.ZipDirectory(Path.Combine(dir, "logs"), archive);
			using (ZipArchive zip = ZipFile.OpenRead(archive))
			{
				// Entries sit at the archive root under bare file names, with no logs/ folder
				// prefix.
				Assert.Equal("a", ReadEntry(zip, "a.log"));
				Assert.Equal("b", ReadEntry(zip, "b.log"));
			}
		}

		private static string FreeLoopbackAddress()
		{
			// Port 0 lets the OS pick a free port. The listener is stopped at once so that
			// StorageServer can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return "http://127.0.0.1:" + port + "/";
		}

		private string[] UploadToStorage(string token, params FileToSend[] files)
		{
			string address = FreeLoopbackAddress();
			// The server expects the token secret, so any other token makes every PUT answer 401.
			StorageServer.StorageServer server = new StorageServer.StorageServer(address, Path.Combine(dir, "store"), "secret");
			server.Start();
			try
			{
				// Files go under the logs path, so the server stores them as store/logs/<name>.
				return CloudUploadHelper.Upload(files.ToList(), address + "logs", new Dictionary<string, string> { { "X-Auth-Token", token } });
			}
			finally
			{
				// Stop closes the listener, which ends the serving thread, even when Upload
				// throws.
				server.Stop();
			}
		}

		[Fact]
		public void Upload_ReturnsAcceptedAddressesInOrder()
		{
			FileToSend first = new FileToSend(new byte[] { 1, 2, 3 }, "first.zip");
			FileToSend second = new FileToSend(new byte[] { 4, 5 }, "second.zip");
			string[] addresses = UploadToStorage("secret", first, second);
			// Only the last segment of each returned address is compared, in upload order.
			Assert.Equal(new[] { "first.zip", "second.zip" }, addresses.Select(a => new Uri(a).Segments.Last()));
			Assert.Equal(first.FileContent, File.ReadAllBytes(Path.Combine(dir, "store", "logs", "first.zip")));
			Assert.Equal(second.FileContent, File.ReadAllBytes(Path.Combine(dir, "store", "logs", "second.zip")));
		}

		[Fact]
		public void Upload_SkipsAFileThatTheStorageRefuses()
		{
			// A 401 reply yields no address, so the result is an empty array and no exception.
			Assert.Empty(UploadToStorage("wrong", new FileToSend(new byte[] { 1 }, "a.zip")));
		}

		[Fact]
		public void Upload_SkipsAFileWhenNothingListens()
		{
			// Nothing is bound to the free port, so the connection fails and Upload returns an
			// empty result.
			Assert.Empty(CloudUploadHelper.Upload(new List<FileToSend> { new FileToSend(new byte[] { 1 }, "a.zip") }, FreeLoopbackAddress(), new Dictionary<string, string>()));
		}
	}
}
