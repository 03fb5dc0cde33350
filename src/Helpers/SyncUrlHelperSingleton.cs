/*
 * Process-wide builder of synchronization API URIs. UpdateBaseUri must run before GetUri, which
 * otherwise throws InvalidOperationException. GetUri appends a fixed "/api/0/synchronize/<method>"
 * path and an optional query string built from a NameValueCollection. The public constants name
 * the query keys.
 */
using braratroNet.Common;
using braratroNet.Common.Logging;
using System;
using System.Collections.Specialized;

namespace midaRex.Pos.Synchronization.Helpers
{
	public class SyncUrlHelperSingleton
	{
		public static readonly string CorrelationIdParam = "correlationId";
		public static readonly string LoginParam = "login";
		public static readonly string PasswordParam = "password";
		public static readonly string PosIdParam = "posId";
		public static readonly string ResponseValidTillParam = "responseValidTill";
		private static readonly string SyncControllerName = "synchronize";
		/// <summary>
		/// Lazy creates the single instance on first access to Instance, thread-safely by default.
		/// </summary>
		private static readonly Lazy<SyncUrlHelperSingleton> Lazy = new Lazy<SyncUrlHelperSingleton>(() => new SyncUrlHelperSingleton());
		private static readonly ILog Log = BraratroBizLogManager.GetLogger(typeof(SyncUrlHelperSingleton));
		private Uri baseUri;

		private SyncUrlHelperSingleton()
		{
		}

		public static SyncUrlHelperSingleton Instance
		{
			get
			{
				return SyncUrlHelperSingleton.Lazy.Value;
			}
		}

		public void UpdateBaseUri(string host, int port)
		{
			this.baseUri = new UriBuilder(host)
			{
				Port = port == 0 ? 9900 : port
			}.Uri;
			SyncUrlHelperSingleton.Log.Info("Http sync base url was update: " + this.baseUri.AbsoluteUri);
		}

		public Uri GetUri(string controllerMethodName, NameValueCollection parameters = null)
		{
			return this.GetUri(controllerMethodName, parameters != null ? parameters.ToUrlString() : null);
		}

		private Uri GetUri(string controllerMethodName, string requestParams)
		{
			if (this.baseUri == null)
				throw new InvalidOperationException("Base url was not set");
			// The leading "/" replaces any path in baseUri; method "status" with "posId=5" gives
			// ".../api/0/synchronize/status?posId=5".
			return new Uri(this.baseUri, requestParams.IsNullOrEmpty() ? string.Format("/api/0/{0}/{1}", SyncUrlHelperSingleton.SyncControllerName, controllerMethodName) : string.Format("/api/0/{0}/{1}?{2}", SyncUrlHelperSingleton.SyncControllerName, controllerMethodName, requestParams));
		}
	}
}
