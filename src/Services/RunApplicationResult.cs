/*
 * Serializable outcome of an application run: a result kind plus an optional exit code, exchanged
 * under camel-case names.
 */
using System.Runtime.Serialization;

namespace midaRex.Pos.Synchronization.Services
{
	[DataContract]
	public class RunApplicationResult
	{
		[DataMember(Name = "executionResult")]
		public RunApplicationResult.ExecuteApplicationResult ExecutionResult { get; private set; }

		[DataMember(Name = "exitCode")]
		public int? ExitCode { get; private set; }

		/// <summary>
		/// exitCode defaults to null, so ToString prints, for example, "UnknownError ()".
		/// </summary>
		public RunApplicationResult(RunApplicationResult.ExecuteApplicationResult executionResult, int? exitCode = null)
		{
			this.ExecutionResult = executionResult;
			this.ExitCode = exitCode;
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", this.ExecutionResult, this.ExitCode);
		}

		public enum ExecuteApplicationResult
		{
			Success = 1,
			FileNotExists = 2,
			SignatureIsInvalid = 3,
			CompletedWithCode = 4,
			UnknownError = 100,
		}
	}
}
