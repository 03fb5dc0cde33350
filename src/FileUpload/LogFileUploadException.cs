/*
 * An internal exception type that carries only a message, passed to the base Exception.
 */
using System;

namespace midaRex.Pos.Synchronization.FileUpload
{
    internal class LogFileUploadException : Exception
    {
        public LogFileUploadException(string message) : base(message){ }
    }
}
