// Stand-in for the maker's common library braratroNet.Common: times a request and logs it as one line on Dispose.
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace braratroNet.Common.Logging
{
	public abstract class RequestLoggerWithTimer<TParams> : IDisposable
	{
		private readonly ILog log;
		private readonly bool logParams;
		private readonly Stopwatch stopwatch = Stopwatch.StartNew();

		protected RequestLoggerWithTimer(ILog log, string method, string requestId, bool logParams, string area)
		{
			this.log = log;
			this.logParams = logParams;
			Method = method;
			Area = area;
			StartAt = DateTime.Now;
		}

		public string Area { get; }
		public string Method { get; }
		public DateTime StartAt { get; }
		public TParams MethodParams { get; set; }
		public string Status { get; set; } = "Success";

		protected abstract string MessageTemplate { get; }

		protected abstract object[] GetPropertyValues(long executionTime, string status);

		protected string GetLoggedMethodParamsAsStr()
		{
			return logParams && MethodParams != null ? MethodParams.ToString() : "";
		}

		public void Dispose()
		{
			object[] values = GetPropertyValues(stopwatch.ElapsedMilliseconds, Status);
			int index = 0;
			log.Info(Regex.Replace(MessageTemplate, @"\{\w+\}", match => Convert.ToString(values[index++])));
		}
	}
}
