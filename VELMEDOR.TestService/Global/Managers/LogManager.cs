/*
 * Writes log messages through a database stored procedure on a background thread, falling back to
 * standard error if that write fails. The two shorter Write overloads feed the typed overload: a
 * plain message is logged as Information, and a message with an exception is logged as Error with
 * the exception's message and any inner exception appended. Each call starts its own thread and
 * returns at once, so exceptions from the database write are not thrown to the caller and rows may
 * be stored out of call order.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using DI.Global.DataAccess;

namespace VELMEDOR.TestService.Global.Managers
{
    /// <summary>
    /// Katmanlarda genel bilgiler loglanmak ve console'a vs. yazılabilmesi için yardımcı metotlar.
    /// </summary>
    public sealed class LogManager : DI.Global.Managers.ILogManager
    {
        private static readonly LogManager _instance = new LogManager();

        public static LogManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private LogManager()
        {
        }

        #region ILogManager Members

        public void Write(string message)
        {
            Write(message, EventLogEntryType.Information);
        }

        public void Write(String message, Exception ex)
        {
            // A null message is turned into an empty string so the exception text can still be
            // appended to it.
            if (message == null) message = String.Empty;
            if (ex != null)
            {
                message += "\r\n\r\n Exception Message: " + ex.Message;

                if (ex.InnerException != null)
                    message += "\r\n\r\n Inner Exception Message: " + ex.InnerException;
            }
            Write(message, EventLogEntryType.Error);
        }

        public void Write(string message, EventLogEntryType logType)
        {
            Thread thread = new Thread(delegate()
            {
                try
                {
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@Message", message));
                    parameters.Add(new SqlParameter("@Type", logType.ToString()));
                    // The log type is stored as its enum name, for example "Error"; the connection
                    // string comes from SettingsManager, which uses its assigned field first.
                    SqlHelper.ExecuteNonQueryStoredProcedure(new SqlConnection(SettingsManager.LogDBConnectionString), "InsertLog", parameters);
                }
                catch (Exception ex)
                {
                    // Any exception from the connection or the procedure is caught here and sent
                    // with the message to standard error, so it is not thrown on the background
                    // thread.
                    WriteOnLastOption(message, ex);
                }
            });
            thread.Start();

        }

        #endregion

        /// <summary>
        /// This also runs on its own thread, so the caller is not kept waiting on console output.
        /// </summary>
        public void WriteOnLastOption(string message, Exception ex)
        {
            // The last resort when the log database cannot be written: standard error.
            Thread thread = new Thread(delegate()
            {
                Console.Error.WriteLine(message + Environment.NewLine + ex);
            });
            thread.Start();
        }
    }
}
