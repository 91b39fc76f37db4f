using System;
using lannevik.Interface;
using lannevik.IO;
using lannevik.Sys.Log;

namespace lannevik.Framework
{
    /// <summary>
    /// The program's log: one file a day, "Logs\&lt;program&gt;_yyyyMMdd.log" in the program's
    /// documents folder, where the audit manager finds it. Each line holds time, level, module and
    /// text.
    /// </summary>
    public static class Logger
    {
        static readonly object sync = new object();
        static System.IO.StreamWriter writer;
        static string writer_path;

        /// <summary>
        /// Log files older than this many days are deleted by CleanUpOutdatedLogs.
        /// </summary>
        public static int OutdatedDaysLeft { get; set; } = 30;

        /// <summary>
        /// normal leaves out the lines above Info; detailed (the default) writes every line.
        /// </summary>
        public static UserLogLevel UserLogLevel { get; set; } = UserLogLevel.detailed;

        public static string LogPath => SpecialPathes.DocumentsLannevikAppNamePath + "Logs\\";

        public static string LogPathFilename => LogPath + SpecialPathes.ExeNameAI + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

        /// <summary>
        /// The log as the database classes take it.
        /// </summary>
        public static IProgammLogFile Logfile { get; } = new ProgammLogFile();

        class ProgammLogFile : IProgammLogFile
        {
            public void Write(int MsgLogLevel, string Module, string Text) => Logger.Write((MsgLogLevel)MsgLogLevel, Module, Text);
        }

        // The first name of each level; the enum's own ToString may pick any of its aliases.
        static readonly string[] level_names = { "Fatal", "Error", "Warning", "System", "Info", "Detail", "Debug", "Debug2", "Debug4", "Debug6", "UltraDebug" };

        public static void Write(MsgLogLevel Level, string Module, string Text)
        {
            if (UserLogLevel == UserLogLevel.normal && Level > MsgLogLevel.Info)
                return;
            int level = (int)Level - (int)MsgLogLevel.Fatal;
            string name = level >= 0 && level < level_names.Length ? level_names[level] : ((int)Level).ToString();
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + name + "\t" + Module + "\t" + Text;
            lock (sync)
            {
                try
                {
                    string path = LogPathFilename;
                    if (writer == null || path != writer_path)
                    {
                        writer?.Dispose();
                        LogPath.CreateFullPath();
                        writer = new System.IO.StreamWriter(path, true) { AutoFlush = true };
                        writer_path = path;
                    }
                    writer.WriteLine(line);
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }

        public static void WriteExeption(string Module, Exception Exception)
        {
            Write(MsgLogLevel.Error, Module, Exception.GetType().Name + ": " + Exception.Message + Environment.NewLine + Exception.StackTrace);
        }

        public static void CloseLogFile()
        {
            lock (sync)
            {
                writer?.Dispose();
                writer = null;
            }
        }

        /// <summary>
        /// Deletes the program's log files last written more than OutdatedDaysLeft days ago.
        /// </summary>
        public static void CleanUpOutdatedLogs()
        {
            try
            {
                foreach (string file in System.IO.Directory.GetFiles(LogPath, SpecialPathes.ExeNameAI + "_*.log"))
                    if (System.IO.File.GetLastWriteTime(file) < DateTime.Now.AddDays(-OutdatedDaysLeft) && file != writer_path)
                        System.IO.File.Delete(file);
            }
            catch (Exception)
            {
            }
        }
    }
}
