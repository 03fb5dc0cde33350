/*
 * Specializes the timed request logger for jobs, giving each logger instance a new hyphenated GUID
 * string and a fixed message template.
 */
using braratroNet.Common.Logging;
using System;

namespace midaRex.Pos.Synchronization.Jobs
{
    public class JobLogger : RequestLoggerWithTimer<JobLoggedParams>
    {
        public JobLogger(ILog log, string method) : base(log, method, Guid.NewGuid().ToString("D"), true, "bizJob")
        {
        }

        protected override string MessageTemplate => "{area} {executionTime} {method} {startAt} {status} {methodParams}";

        /// <summary>
        /// The values must stay in the same order as the template's placeholders: area, execution
        /// time, method, start time, status, then parameters.
        /// </summary>
        protected override object[] GetPropertyValues(long executionTime, string status)
        {
            return new object[] { Area, executionTime, Method, StartAt, status, GetLoggedMethodParamsAsStr()};
        }
    }
}
