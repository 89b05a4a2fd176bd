using System;
using System.Collections.Generic;
using System.Linq;

namespace UnivUtils.Logging
{
	/// <summary>
	/// Hands every record to all channels added under a name; adding a name again replaces its channel.
	/// </summary>
	public static class Log
	{
		static Dictionary<string, CallbackChannel> channels = new Dictionary<string, CallbackChannel>();

		public static void AddChannel(string name, CallbackChannel channel)
		{
			lock (channels)
				channels[name] = channel;
		}

		public static void Trace(string text)
		{
			Write("TRACE", text, 0);
		}

		/// <param name="indent">nesting level of the text, two spaces each</param>
		public static void Info(string text, int indent)
		{
			Write("INFO", text, indent);
		}

		/// <param name="withStack">appends the caller's stack trace to the text</param>
		/// <param name="indent">nesting level of the text, two spaces each</param>
		public static void Error(string text, bool withStack, int indent)
		{
			Write("ERROR", withStack ? text + Environment.NewLine + Environment.StackTrace : text, indent);
		}

		static void Write(string severity, string text, int indent)
		{
			var rec = new LogRecord(severity, new string(' ', 2 * indent) + text);
			CallbackChannel[] targets;
			lock (channels)
				targets = channels.Values.ToArray();
			foreach (var channel in targets)
				channel.Write(rec);
		}
	}
}
