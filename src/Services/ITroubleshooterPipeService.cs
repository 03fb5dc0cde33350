/*
 * Declares the WCF contract for a single call that asks a service to run an application.
 */
using System.ServiceModel;

namespace midaRex.Pos.Synchronization.Services
{
	[ServiceContract]
	public interface ITroubleshooterPipeService
	{
		[OperationContract]
		RunApplicationResult ExecuteApplication(string path, string signature, string parameters);
	}
}
