using System.IO;
using SatinCommon;

namespace example
{
    /// <summary>
    /// Example for SatinCommon: example.exe {log-folder} {settings-file} logs the version and then
    /// each key=value pair of the settings file to {log-folder}\log\example.txt.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            SatinLogger.Init(args[0], "example", "example.txt");
            SatinLogger.Init();
            StreamReader reader = SatinLogger.openInputFile(args[1]);
            if (reader == null) return;
            string[] item = SatinLogger.getNextItem(reader);
            while (item[0] != "EOF")
            {
                SatinLogger.WriteLog(item[0] + " = " + item[1]);
                item = SatinLogger.getNextItem(reader);
            }
        }
    }
}
