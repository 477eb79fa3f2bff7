/*
 * Appends timestamped messages to a log file in a "log" subfolder under a base path and echoes
 * each one to the console. Both WriteLog overloads build the line as "timestamp source! [level]
 * message". Negative levels are also copied to error.txt. getExecutablePath supplies the
 * assembly's directory, which callers combine with a separator to form the base path.
 */
using System;
using System.IO;

namespace general
{
    public class Logger
    {
        public string filepath;
        public string source;
        public string logFileName;
        private Boolean overwrite;

        public Logger(String Filepath, String Source, String LogFileName) { 
            filepath = Filepath;
            source = Source;
            logFileName = LogFileName;
        }
        public Logger(String Filepath, String Source, String LogFileName, Boolean Overwrite)
        {
            filepath = Filepath;
            source = Source;
            logFileName = LogFileName;
            overwrite = Overwrite;
        }
        public String getVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString( );
        }


        /// <summary>
        /// Level 0 is not negative, so these messages never reach error.txt.
        /// </summary>
        public void WriteLog(String message) {
            WriteLog(message,0);
        }
        /// <summary>
        /// The file is opened, written and closed on every call, so each line is on disk at once.
        /// For example, level -1 writes the line to both files and prints it to the console twice.
        /// </summary>
        public void WriteLog(String message, int ErrorLevel)
        {
            StreamWriter writer = null;
            try
            {
                string now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                string logMessage = now + " " + source + "! [" + ErrorLevel.ToString() + "] " + message;

                // log file
                writer = new StreamWriter(File.Open(filepath + "log\\" + logFileName, FileMode.Append));
                writer.WriteLine(logMessage);
                System.Console.WriteLine(logMessage);
                writer.Close();

                // error file
                if (ErrorLevel < 0) {

                    writer = new StreamWriter(File.Open(filepath + "log\\error.txt", FileMode.Append));
                    writer.WriteLine(logMessage);
                    System.Console.WriteLine(logMessage);
                    writer.Close();
                }

            }
            catch (Exception exception)
            {
                string now = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                string logMessage = now + " " + source + "! [" + ErrorLevel.ToString() + "] " + message;

                // The fallback writes to the base path itself, not the log subfolder; an exception
                // thrown here reaches the caller.
                writer = new StreamWriter(File.Open(filepath + logFileName, FileMode.Append));
                writer.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Error writing to logfile " + exception.Message);
                System.Console.WriteLine("Error writing to logfile " + exception.Message);
                writer.WriteLine(logMessage);
                System.Console.WriteLine(logMessage);
                writer.Close();
            }
        }

        public static String getExecutablePath()
        {
            String pathToProgram = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int i = pathToProgram.LastIndexOf(Path.DirectorySeparatorChar);

            // Cuts at the last separator, so the result has no trailing separator and callers must
            // add one.
            return pathToProgram.Substring(0, i);
        }
    }
}
