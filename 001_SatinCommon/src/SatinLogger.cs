/*
 * Static helpers for logging and for reading simple settings files. WriteLog stamps each message
 * with the time, the shared source tag and an error level. It appends the line to a file in the
 * "log" subfolder of filepath and echoes it to the console. The three-argument Init replaces the
 * shared path, source and file name that every later WriteLog call uses, so it must run before
 * logging. openInputFile and getNextItem read key=value lines, one pair per call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
 

namespace SatinCommon
{
    public class SatinLogger
    {
        /// <summary>
        /// Default root folder. WriteLog adds a trailing backslash if it is missing and creates a
        /// "log" subfolder under it.
        /// </summary>
        public static string filepath = @"c:\satin\";

        public static string source;
        public static string logFileName = "Common.txt";

        private static bool overwrite;

        public static string Version
        {
            get
            {
                
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
        /// <summary>
        /// Writes a version line with the current settings and changes none of the fields.
        /// </summary>
        public static void Init()
        {
  
            WriteLog("V" + Version + " SatinCommon");
        }
        public static void Init(string Filepath, string Source, string LogFileName)
        {
            filepath = Filepath;
            source = Source;
            logFileName = LogFileName;
        }
        public string getVersion()
        {
   
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
     
        public static void WriteLog(string message)
        {
            // Messages without an explicit level are logged at level 0.
            WriteLog(message,0);
        }
        public static void WriteLog(string message, int ErrorLevel)
        {
            StreamWriter _log;

            // Updates the shared field itself, so the backslash is added only once and stays for
            // all later calls.
            if (!filepath.EndsWith(@"\")) filepath += @"\";
            if (!Directory.Exists(filepath+@"log\")) Directory.CreateDirectory(filepath + @"log\");
            _log = null;
            try
            {
                String tst = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                // Produces "<timestamp> Svc! [-1] text" for source "Svc", level -1 and message
                // "text".
                String message1 = tst +" "+ source + "! [" + ErrorLevel.ToString() +"] "+ message;
                _log = new StreamWriter(File.Open(filepath+@"log\" + logFileName,FileMode.Append));
                _log.WriteLine(message1);
                Console.WriteLine(message1);
                _log.Close();
                // Negative levels also get a second copy in error.txt in the same folder.
                if (ErrorLevel < 0)
                {
                    _log = new StreamWriter(File.Open(filepath + @"log\error.txt", FileMode.Append));
                    _log.WriteLine(message1);
                    Console.WriteLine(message1);
                    _log.Close();
                }
            }
            catch (Exception error)
            {
                String tst = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                String message1 = tst + " " + source + "! [" + ErrorLevel.ToString() + "] " + message;
                // Appends straight to filepath rather than its log subfolder, and records only the
                // exception message.
                _log = new StreamWriter(File.Open(filepath + logFileName, FileMode.Append));
                _log.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " Error writing to logfile " + error.Message);
                Console.WriteLine("Error writing to logfile " + error.Message);
                _log.Close();
            }
        }
        public static string getExecutablePath()
        {
            string x = System.Reflection.Assembly.GetExecutingAssembly().Location;
            int p = x.LastIndexOf(Path.DirectorySeparatorChar);
            // Cuts at the last separator, giving the assembly's folder without a trailing
            // separator.
            return x.Substring(0,p);
        }
        public static StreamReader openInputFile(string filename)
        {

            StreamReader sr;
            try
            {
                sr = new StreamReader(filename);
            }
            catch
            {
                // Any failure to open is logged and null is returned, so callers must check for
                // null.
                WriteLog("Error opening file " + filename);
                return null;
            }
            return sr;
        }


        public static string[] getNextItem(StreamReader r)
        {
            string[] parts = new string[2];
            // Sentinel pair returned once the stream runs out.
            parts[0] = "EOF"; parts[1] = "true";

            string readline = "";
            do
            {
                if (r.EndOfStream == true)
                {
                    // Closes the reader when the stream is exhausted, so no further reads are
                    // possible.
                    r.Close();
                    return parts;
                }
                readline = r.ReadLine();
            }
            while (!(readline.Split('=').Length ==2));

            string[] result = readline.Split('=');

            if (result.Length == 2)
            {
                // Trims spaces around key and value, so " port = 80 " becomes ["port", "80"].
                result[0] = result[0].Trim();
                result[1] = result[1].Trim();

            }
            return result;
        }





    }
}
