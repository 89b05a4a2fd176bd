using System;

namespace UnivUtils.Logging
{
	/// <summary>
	/// Hands each record to a callback.
	/// </summary>
	public class CallbackChannel
	{
		Action<LogRecord> callback;

		public CallbackChannel(Action<LogRecord> callback)
		{
			this.callback = callback;
		}

		public void Write(LogRecord rec)
		{
			callback(rec);
		}
	}
}
