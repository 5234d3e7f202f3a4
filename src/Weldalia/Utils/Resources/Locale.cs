/*
 * Reads strings from this class's embedded resources in the culture that Program.Locale names at
 * each call, so changing it affects later lookups; FormatString passes the result to
 * string.Format.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Weldalia.Utils.Resources
{
	public static class Locale
	{
		private static ResourceManager resourceManager = new ResourceManager(typeof(Locale).FullName, typeof(Locale).Assembly);
		
		public static string GetString(string name)
		{
			return resourceManager.GetString(name, new CultureInfo(Program.Locale));
		}
		
		public static string FormatString(string name, params object[] args)
		{
			return string.Format(GetString(name), args);
		}
	}
}
