// Stand-in for the maker's common library braratroNet.Common: one HttpClient shared by the process.
using System.Net.Http;

namespace braratroNet.Common.Web
{
	public static class HttpClientHolder
	{
		public static readonly HttpClient HttpClient = new HttpClient();
	}
}
