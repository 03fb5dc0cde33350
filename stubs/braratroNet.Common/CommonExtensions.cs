// Stand-in for the maker's common library braratroNet.Common: only the members that the library calls.
using System;
using System.Collections.Specialized;
using System.Linq;

namespace braratroNet.Common
{
	public static class CommonExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary> key=value pairs joined by '&amp;', keys and values URL-escaped. </summary>
		public static string ToUrlString(this NameValueCollection parameters)
		{
			return string.Join("&", parameters.AllKeys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(parameters[key] ?? "")));
		}
	}
}
