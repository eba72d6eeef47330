/*
 * Logging contract: writes plain messages, messages with an exception, or messages with an event
 * log entry type.
 */
using System;
using System.Diagnostics;

namespace DI.Global.Managers
{
	public interface ILogManager
	{
		void Write(string message);
		void Write(string message, Exception ex);
		void Write(string message, EventLogEntryType type);
		void WriteOnLastOption(string message, Exception ex);
	}
}
