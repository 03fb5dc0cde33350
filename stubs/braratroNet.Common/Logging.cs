// Stand-in for the maker's common library braratroNet.Common: logging that hands on to log4net.
using System;
using braratroNet.Common.Logging.Log4Net;

namespace braratroNet.Common.Logging
{
	public interface ILog
	{
		void Debug(object message);
		void Info(object message);
		void Warn(object message);
		void Warn(object message, Exception exception);
	}

	public static class BraratroBizLogManager
	{
		public static ILog GetLogger(Type type)
		{
			return new Log4NetLog(log4net.LogManager.GetLogger(type));
		}
	}
}

namespace braratroNet.Common.Logging.Log4Net
{
	public class Log4NetLog : ILog
	{
		private readonly log4net.ILog log;

		public Log4NetLog(log4net.ILog log)
		{
			this.log = log;
		}

		public void Debug(object message) => log.Debug(message);
		public void Info(object message) => log.Info(message);
		public void Warn(object message) => log.Warn(message);
		public void Warn(object message, Exception exception) => log.Warn(message, exception);
	}
}
