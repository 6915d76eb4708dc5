using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// The bundled PostgreSQL server: the binaries of PgsqlBinDirectory (initdb, pg_ctl, postgres)
    /// run on a data folder of the program's own, reachable on localhost only.
    /// </summary>
    public static class PgBundledServerHelper
    {
        /// <summary>
        /// The appSettings entry "PgsqlBinDirectory" of the program's .config file, else pgsql\bin
        /// beside the program.
        /// </summary>
        public static string PgsqlBinDirectory =>
            ConfigurationManager.AppSettings["PgsqlBinDirectory"] ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pgsql", "bin");

        /// <summary>
        /// True when the postmaster that postmaster.pid of the data folder names is running.
        /// </summary>
        public static bool IsServerActive(string dataDirectory, Session session)
        {
            string pidFile = Path.Combine(dataDirectory, "postmaster.pid");
            if (!File.Exists(pidFile))
                return false;
            try
            {
                using (var stream = new FileStream(pidFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                using (Process.GetProcessById(int.Parse(reader.ReadLine())))
                    return true;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IOException)
            {
                session?.LogMessage("Bundled server not running: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts the server on the port, first creating the data folder's cluster (superuser
        /// postgres, UTF8, trusted local logins) when the folder has none; waits until it accepts
        /// connections. The server log is server.log in the data folder.
        /// </summary>
        public static void StartServer(string dataDirectory, int port, Session session)
        {
            if (!File.Exists(Path.Combine(dataDirectory, "PG_VERSION")))
            {
                Directory.CreateDirectory(dataDirectory);
                Run("initdb", $"-D \"{dataDirectory}\" -U postgres -E UTF8 -A trust", session);
            }
            Run("pg_ctl", $"start -w -D \"{dataDirectory}\" -l \"{Path.Combine(dataDirectory, "server.log")}\" -o \"-p {port} -c listen_addresses=localhost\"", session);
        }

        /// <summary>
        /// Stops the server fast (open sessions are rolled back) and waits until it is down.
        /// </summary>
        public static void StopServer(string dataDirectory, Session session)
        {
            Run("pg_ctl", $"stop -w -m fast -D \"{dataDirectory}\"", session);
        }

        private static void Run(string program, string arguments, Session session)
        {
            session?.LogMessage(program + " " + arguments);
            // The output is not redirected: the started postmaster could inherit the pipe and hold
            // it open for as long as it runs.
            var startInfo = new ProcessStartInfo(Path.Combine(PgsqlBinDirectory, program), arguments) { UseShellExecute = false, CreateNoWindow = true };
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{program} {arguments} exited with code {process.ExitCode}.");
            }
        }
    }
}
