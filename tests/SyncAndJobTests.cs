/*
 * Checks three parts of the synchronization library. These are the address format of the shared
 * URL helper, the single log line JobLogger writes when disposed, and the element names
 * RunApplicationResult gets from DataContractSerializer. A RecordingLog collects log lines so the
 * job line can be read back.
 */
using braratroNet.Common.Logging;
using midaRex.Pos.Synchronization.Helpers;
using midaRex.Pos.Synchronization.Jobs;
using midaRex.Pos.Synchronization.Services;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Xunit;

namespace midaRex.Pos.Synchronization.Tests
{
	public class SyncAndJobTests
	{
		[Fact]
		public void SyncUrlHelper_BuildsApiAddressesOnTheDefaultPort()
		{
			// The helper is a shared singleton, so this base address stays set for later callers
			// in the process; port 0 gives 9900.
			SyncUrlHelperSingleton.Instance.UpdateBaseUri("sync.local", 0);
			Assert.Equal("http://sync.local:9900/api/0/synchronize/getData?a=1&b=2",
				SyncUrlHelperSingleton.Instance.GetUri("getData", new NameValueCollection { { "a", "1" }, { "b", "2" } }).ToString());
			Assert.Equal("http://sync.local:9900/api/0/synchronize/getData", SyncUrlHelperSingleton.Instance.GetUri("getData").ToString());
		}

		private class RecordingLog : ILog
		{
			public readonly List<string> Lines = new List<string>();
			public void Debug(object message) => Lines.Add(message.ToString());
			public void Info(object message) => Lines.Add(message.ToString());
			public void Warn(object message) => Lines.Add(message.ToString());
			public void Warn(object message, Exception exception) => Lines.Add(message.ToString());
		}

		private class Params : JobLoggedParams
		{
			public override string ToString() => "posId=7";
		}

		[Fact]
		public void JobLogger_WritesOneLineInTemplateOrder()
		{
			RecordingLog log = new RecordingLog();
			// A Status set before disposal goes into the line in place of the default Success.
			JobLogger job = new JobLogger(log, "UploadLogs") { MethodParams = new Params(), Status = "Failed" };
			using (job)
				System.Threading.Thread.Sleep(30);
			string line = Assert.Single(log.Lines);
			// The second space-separated word is the elapsed milliseconds, read back so the
			// expected line can be rebuilt; the 30 ms sleep should give at least 25.
			string milliseconds = line.Split(' ')[1];
			Assert.InRange(long.Parse(milliseconds), 25, 10000);
			// Fields come in this order: bizJob, elapsed time, method name, start time in default
			// format, status, then the params' ToString.
			Assert.Equal(string.Format("bizJob {0} UploadLogs {1} Failed posId=7", milliseconds, job.StartAt), line);
		}

		[Fact]
		public void RunApplicationResult_TravelsUnderItsWireNames()
		{
			MemoryStream stream = new MemoryStream();
			new DataContractSerializer(typeof(RunApplicationResult)).WriteObject(stream, new RunApplicationResult(RunApplicationResult.ExecuteApplicationResult.CompletedWithCode, 3));
			XElement root = XElement.Parse(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
			// Elements share the root's namespace, and the enum value is written by its member
			// name.
			Assert.Equal("CompletedWithCode", root.Element(root.Name.Namespace + "executionResult").Value);
			Assert.Equal("3", root.Element(root.Name.Namespace + "exitCode").Value);
		}
	}
}
