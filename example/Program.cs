/*
 * Sends a log file, or a zipped log folder, to the upload address given in the arguments, prints
 * each address the upload returns, then prints the sync service's logs address for the given host.
 * A JobLogger wraps the whole run and logs it when the using block ends, with status Failed when
 * no address came back.
 */
using braratroNet.Common.Logging;
using midaRex.Pos.Synchronization.FileUpload;
using midaRex.Pos.Synchronization.Helpers;
using midaRex.Pos.Synchronization.Jobs;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

namespace Example
{
	/// <summary> Usage: Example.exe &lt;log file or folder&gt; &lt;upload address&gt; &lt;token&gt; &lt;sync host&gt; </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			log4net.Config.BasicConfigurator.Configure();
			using (JobLogger job = new JobLogger(BraratroBizLogManager.GetLogger(typeof(Program)), "UploadLogs"))
			{
				FileToSend file;
				if (Directory.Exists(args[0]))
				{
					// Trimming trailing separators before GetFileName keeps a path such as
					// C:\logs\ from giving an empty name. It becomes C:\logs, so the archive is
					// logs.zip in the temp folder.
					string archive = Path.Combine(Path.GetTempPath(), Path.GetFileName(Path.GetFullPath(args[0]).TrimEnd('/', '\\')) + ".zip");
					// Removes an archive of that name left in the temp folder; File.Delete does
					// nothing when the file is absent.
					File.Delete(archive);
					CloudUploadHelper.ZipDirectory(args[0], archive);
					file = CloudUploadHelper.GetFileToSendByPath(archive);
					// The FileToSend already holds the archive's bytes, so the temp file can go
					// before the upload.
					File.Delete(archive);
				}
				else
					file = CloudUploadHelper.ReadAndZip(args[0]);
				string[] addresses = CloudUploadHelper.Upload(new List<FileToSend> { file }, args[1], new Dictionary<string, string> { { "X-Auth-Token", args[2] } });
				foreach (string address in addresses)
					Console.WriteLine(address);
				if (addresses.Length == 0)
					job.Status = "Failed";
				// Port 0 picks the default port, which the tests show as 9900.
				SyncUrlHelperSingleton.Instance.UpdateBaseUri(args[3], 0);
				Console.WriteLine(SyncUrlHelperSingleton.Instance.GetUri("logs", new NameValueCollection { { SyncUrlHelperSingleton.PosIdParam, "1" } }));
			}
		}
	}
}
