using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using VELMEDOR.TestService.Global.Managers;
using Xunit;

// The cache, the node host and the managers' settings are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The databases behind the SQL Server stand-in that the README test command starts
    /// (SQLSERVER_PORT), and PostgreSQL itself through psql (PGHOST, PGPORT, PGUSER).
    /// </summary>
    public static class Db
    {
        public static string ConnectionString(string database)
        {
            return "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433") +
                ";Initial Catalog=" + database + ";User ID=test;Password=test";
        }

        public static void Use()
        {
            SettingsManager.TESTSERVICEDB_CONNECTIONSTRING = ConnectionString("TestServiceDB");
            SettingsManager.LOGDB_CONNECTIONSTRING = ConnectionString("LogDB");
        }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// How many log rows hold the text, waiting up to ten seconds for the expected number (logs
        /// are written on their own threads).
        /// </summary>
        public static int CountLogs(string text, int expected)
        {
            int count = 0;
            WaitFor(() =>
            {
                ProcessStartInfo start = new ProcessStartInfo("psql", "-d LogDB -tA -v text=\"" + text + "\"");
                start.UseShellExecute = false;
                start.RedirectStandardInput = start.RedirectStandardOutput = true;
                using (Process psql = Process.Start(start))
                {
                    psql.StandardInput.WriteLine("SELECT count(*) FROM \"Logs\" WHERE strpos(\"Message\", :'text') > 0;");
                    psql.StandardInput.Close();
                    count = int.Parse(psql.StandardOutput.ReadToEnd().Trim());
                    psql.WaitForExit();
                }
                return count >= expected;
            });
            return count;
        }

        /// <summary>
        /// Standard error from now on, for what LogManager writes there.
        /// </summary>
        public static StringWriter CaptureStandardError()
        {
            StringWriter error = new StringWriter();
            Console.SetError(TextWriter.Synchronized(error));
            return error;
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
        }
    }
}
