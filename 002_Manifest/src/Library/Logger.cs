using SatinCommon;

namespace Library
{
    /// <summary>
    /// Manifest's logger: an instance face on SatinLogger, which writes folder\log\logFileName
    /// and, for negative levels, folder\log\error.txt.
    /// </summary>
    public class Logger : SatinLogger
    {
        public Logger(string Source, string LogFileName, string Filepath)
        {
            Init(Filepath, Source, LogFileName);
        }
        public new string filepath
        {
            get { return SatinLogger.filepath; }
            set { SatinLogger.filepath = value; }
        }
        public new void WriteLog(string message)
        {
            SatinLogger.WriteLog(message);
        }
        public void WriteLog(string message, int ErrorLevel, int indent, bool overwrite)
        {
            SatinLogger.WriteLog(message, ErrorLevel);
        }
    }
}
