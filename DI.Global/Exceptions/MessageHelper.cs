using System;

namespace DI.Global.Exceptions
{
	public static class MessageHelper
	{
		/// <summary>
		/// Joins the parts into one message, one part a line.
		/// </summary>
		public static string CreateMessage(params string[] parts)
		{
			return string.Join(Environment.NewLine, parts);
		}
	}
}
