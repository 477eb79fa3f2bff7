using System;
using System.Diagnostics;
using System.IO;

namespace Satin.Tests
{
    static class Run
    {
        public static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Starts a built program under mono, as a user does, in the given folder; returns its exit
        /// code and what it printed.
        /// </summary>
        public static int Program(string exe, string arguments, string folder, out string output)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + path + "\" " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
