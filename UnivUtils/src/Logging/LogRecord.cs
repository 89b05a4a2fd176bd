/*
 * A log entry with its creation time, severity and already indented text, printed on one line by
 * ToString.
 */
using System;

namespace UnivUtils.Logging
{
	public class LogRecord
	{
		/// <summary>
		/// Local time when the record is built.
		/// </summary>
		public DateTime time = DateTime.Now;
		/// <summary>
		/// "TRACE", "INFO" or "ERROR".
		/// </summary>
		public string severity;
		public string text;

		public LogRecord(string severity, string text)
		{
			this.severity = severity;
			this.text = text;
		}

		public override string ToString()
		{
			return time.ToString("HH:mm:ss.fff") + " " + severity + " " + text;
		}
	}
}
