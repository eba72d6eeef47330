/*
 * Gives admin services a helper that logs a message prefixed with the local time, a control key
 * and the user name, and does nothing when no log manager is set.
 */
using System;
using DI.Global.Managers;
using DI.Global.Exceptions;

namespace DI.Global.Services
{
	public class AdminServiceBase
	{
		protected ILogManager _logManager;
		
		protected void CreateLog(string diControlKey, string userName, string message)
		{
			if (_logManager != null)
			{
				message = MessageHelper
					.CreateMessage(
								   "Date\\Time: " + DateTime.Now,
								   "DI Control Key: " + diControlKey,
								   "User: " + userName,
								   message);
				_logManager.Write(message);
			}
		}
	}
}
