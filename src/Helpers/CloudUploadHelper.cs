/*
 * Reads local files into in-memory FileToSend payloads, either as they are or compressed into a
 * one-entry zip archive, and uploads lists of them by HTTP PUT under a base path. Upload builds
 * one request per file and sends it synchronously through a shared HttpClient. It collects the
 * URIs of the uploads that succeeded. Send failures and non-success statuses are logged and
 * skipped rather than thrown.
 */
using braratroNet.Common.Logging;
using braratroNet.Common.Logging.Log4Net;
using braratroNet.Common.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using midaRex.Pos.Synchronization.FileUpload;

namespace midaRex.Pos.Synchronization.Helpers
{
	public static class CloudUploadHelper
	{
		private static readonly ILog Log = BraratroBizLogManager.GetLogger(typeof(CloudUploadHelper));

		/// <summary>
		/// Loads the whole file into memory uncompressed; the payload name is the file name without
		/// its directory.
		/// </summary>
		public static FileToSend GetFileToSendByPath(string filePath)
		{
			string fileName = Path.GetFileName(filePath);
			byte[] bytes = File.ReadAllBytes(filePath);
			return new FileToSend(bytes, fileName);
		}

		public static void ZipDirectory(string directoryPath, string name)
		{
			ZipFile.CreateFromDirectory(directoryPath, name);
		}

		public static FileToSend ReadAndZip(string filePath)
		{
			// FileShare.ReadWrite lets the file be read even while another process still holds it
			// open for writing.
			using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					// leaveOpen is true so the memory stream survives disposing the archive;
					// disposal writes the zip's central directory, so ToArray must run only after
					// this block ends.
					using (ZipArchive zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true, Encoding.UTF8))
					{
						using (Stream destination = zipArchive.CreateEntry(Path.GetFileName(fileStream.Name) ?? "").Open())
							fileStream.CopyTo(destination);
					}
					// For example, "sync.log" becomes the single entry "sync.log" inside a payload
					// named "sync.log.zip".
					return new FileToSend(memoryStream.ToArray(), Path.GetFileName(fileStream.Name) + ".zip");
				}
			}
		}

		private static HttpRequestMessage CreateSelectelUploadRequest(FileToSend file, string baseUploadPath, IDictionary<string, string> headers)
		{
			string requestUri = Path.Combine(baseUploadPath, file.FileName).Replace("\\", "/");
			HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Put, requestUri);
			foreach (KeyValuePair<string, string> header in headers)
				httpRequestMessage.Headers.Add(header.Key, header.Value);
			httpRequestMessage.Content = new ByteArrayContent(file.FileContent);
			httpRequestMessage.Content.Headers.ContentLength = file.FileContent.Length;
			// The content type is application/zip for every file, including payloads built by
			// GetFileToSendByPath without compression.
			httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
			return httpRequestMessage;
		}

		public static string[] Upload(List<FileToSend> filesToSend, string uploadpath, Dictionary<string, string> httpHeaders)
		{
			List<string> uploadedUris = new List<string>();
			foreach (FileToSend file in filesToSend)
			{
				HttpRequestMessage message = CreateSelectelUploadRequest(file, uploadpath, httpHeaders);
				Log.Debug(string.Format("Uploading file {0} ({1} bytes) to uri {2}...", file.FileName, file.FileContent.Length, message.RequestUri));
				HttpResponseMessage result;
				try
				{
					// Blocking on Result means a failed send surfaces here as an exception, caught
					// below so the loop moves on to the next file.
					result = HttpClientHolder.HttpClient.SendAsync(message).Result;
				}
				catch (Exception ex)
				{
					Log.Warn(string.Format("Cannot upload file {0} to uri {1}.", file.FileName, message.RequestUri), ex);
					message.Dispose();
					continue;
				}
				if (result.IsSuccessStatusCode)
					uploadedUris.Add(message.RequestUri.ToString());
				else
					Log.Warn(string.Format("Cannot upload file {0} to uri {1}. Http status code {2}.", file.FileName, message.RequestUri, result.StatusCode));
				result.Dispose();
				message.Dispose();
			}
			// Holds only successful uploads, so callers can compare its length with the input
			// count to detect failures.
			return uploadedUris.ToArray();
		}
	}
}
