/*
 * Loads an icon or an image from a resource embedded in this assembly, looked up by its exact
 * manifest resource name.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace Weldalia.Utils.Resources
{
	public static class Global
	{
		public static Icon GetIcon(string name)
		{
			return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
		}
		
		public static Image GetImage(string name)
		{
			return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
		}
	}
}
