/*
 * Runs the small tools as separate processes in temp folders, checking exit codes, output and
 * rewritten files; the last test calls SatinLogger in-process. Run.Program makes the temp folder
 * the working directory, so relative arguments like ./data.csv resolve there.
 */
using System;
using System.IO;
using SatinCommon;
using Xunit;

namespace Satin.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void CsvFormatTurnsLineBreaksInsideQuotesIntoPipes()
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"));
            string folder = Run.Folder();
            string file = Path.Combine(folder, "data.csv");
            // Inside quotes each line break, whether CR LF, LF or LF CR, must become one pipe, so
            // the second record turns into a|b ""q""|c; doubled quotes do not close the field, and
            // line breaks outside quotes stay as they are.
            File.WriteAllText(file, "id,text\r\n1,\"one\r\ntwo\"\r\n2,\"a\nb \"\"q\"\"\n\rc\"\n");

            Run.Program("csv-format.exe", "./data.csv", folder, out string output);

            Assert.Contains("Processing file: ./data.csv", output);
            Assert.Equal("id,text\r\n1,\"one|two\"\r\n2,\"a|b \"\"q\"\"|c\"\n", File.ReadAllText(file));

            // Bytes above 127 must survive unchanged while the quoted CR LF between them becomes a
            // pipe.
            File.WriteAllBytes(file, new byte[] { (byte)'"', 0xE9, 13, 10, 0xEF, (byte)'"' });
            Run.Program("csv-format.exe", "./data.csv", folder, out output);
            Assert.Equal(new byte[] { (byte)'"', 0xE9, (byte)'|', 0xEF, (byte)'"' }, File.ReadAllBytes(file));
        }

        [Fact]
        public void SatinMakeDirCreatesNestedFoldersOrSaysWhyNot()
        {
            string folder = Run.Folder();

            Assert.Equal(0, Run.Program("satin-make-dir.exe", "./a/b/c", folder, out string output));
            Assert.True(Directory.Exists(Path.Combine(folder, "a", "b", "c")));
            // An empty path must fail with exit code 255 and a printed reason.
            Assert.Equal(255, Run.Program("satin-make-dir.exe", "", folder, out output));
            Assert.StartsWith("Error creating directory: ", output);
        }

        [Fact]
        public void SatinDelaySleepsTheTimeGivenAndPrintsIt()
        {
            string folder = Run.Folder();

            Run.Program("satin-delay.exe", "300", folder, out string output);
            Assert.InRange(long.Parse(output), 300, 10000);
            // A non-numeric delay still exits with 0 and prints nothing.
            Assert.Equal(0, Run.Program("satin-delay.exe", "soon", folder, out output));
            Assert.Equal("", output);
        }

        [Fact]
        public void ExampleLogsTheVersionAndEachSettingUntilEof()
        {
            string folder = Run.Folder();
            // Only two settings should reach the log: a=b=c with two equals signs, the blank line
            // and noequals give no entry, and port loses its leading space.
            File.WriteAllText(Path.Combine(folder, "settings.txt"), "name = satin\na=b=c\n\nnoequals\n port=5432\n");

            Run.Program("example.exe", folder + " ./settings.txt", folder, out string output);

            string[] log = File.ReadAllLines(Path.Combine(folder, "log", "example.txt"));
            Assert.Equal(3, log.Length);
            Assert.EndsWith("example! [0] V1.0.0.0 SatinCommon", log[0]);
            Assert.EndsWith("example! [0] name = satin", log[1]);
            Assert.EndsWith("example! [0] port = 5432", log[2]);
        }

        [Fact]
        public void WriteLogCopiesNegativeLevelsToErrorTxt()
        {
            string folder = Run.Folder();
            SatinLogger.Init(folder, "test", "test.txt");

            SatinLogger.WriteLog("fine");
            // Level -2 is written to test.txt like level 0 and copied to error.txt as well.
            SatinLogger.WriteLog("broken", -2);

            Assert.Equal(2, File.ReadAllLines(Path.Combine(folder, "log", "test.txt")).Length);
            string[] errors = File.ReadAllLines(Path.Combine(folder, "log", "error.txt"));
            Assert.Single(errors);
            Assert.EndsWith("test! [-2] broken", errors[0]);
        }
    }
}
