using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace midaRex.Pos.Synchronization.Services
{
	public class TroubleshooterCaller : IDisposable
	{
		private readonly ITroubleshooterPipeService Channel;
		private readonly ChannelFactory<ITroubleshooterPipeService> _channelFactory;
		private readonly IChannel wcfChannel;

		public TroubleshooterCaller(string pipeName)
		{
			// The pipe name is used directly as the endpoint address, so it must be a valid
			// net.pipe address.
			this._channelFactory = new ChannelFactory<ITroubleshooterPipeService>(new ServiceEndpoint(ContractDescription.GetContract(typeof(ITroubleshooterPipeService)), new NetNamedPipeBinding(), new EndpointAddress(pipeName)));
			this.Channel = this._channelFactory.CreateChannel();
			// The proxy returned by CreateChannel also implements IChannel, which exposes Open,
			// Close and Abort.
			this.wcfChannel = (IChannel)this.Channel;
			this.wcfChannel.Open();
		}

		/// <summary>
		/// Synchronous method that checks if Troubleshooter is alive.
		/// </summary>
		public bool IsAlive()
		{
			// Only a faulted channel counts as dead; a closed channel still reports alive.
			try
			{
				return this.wcfChannel.State != CommunicationState.Faulted;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Synchronous method to request Troubleshooter to start application
		/// </summary>
		/// <param name="filePath">Path to file to run</param>
		/// <param name="signature">Signature to check.</param>
		/// <param name="commandLineParameters">Command-line parameters that will be passed to an application.</param>
		/// <returns>Result of the execution</returns>
		public RunApplicationResult RunApplication(string filePath, string signature, string commandLineParameters)
		{
			try
			{
				// Any failure, including a faulted channel or a timeout, is turned into
				// UnknownError without an exit code instead of being thrown.
				return this.Channel.ExecuteApplication(filePath, signature, commandLineParameters);
			}
			catch (Exception)
			{
				return new RunApplicationResult(RunApplicationResult.ExecuteApplicationResult.UnknownError);
			}
		}

		public void Dispose()
		{
			// Close can throw on a faulted channel; Abort then releases it and its factory without
			// a graceful shutdown.
			try
			{
				this.wcfChannel.Close();
				this._channelFactory.Close();
			}
			catch (CommunicationException)
			{
				this.wcfChannel.Abort();
				this._channelFactory.Abort();
			}
			catch (TimeoutException)
			{
				this.wcfChannel.Abort();
				this._channelFactory.Abort();
			}
			catch (Exception)
			{
				// Unexpected failures still abort the channel, but are rethrown to the caller.
				this.wcfChannel.Abort();
				this._channelFactory.Abort();
				throw;
			}
		}
	}
}
