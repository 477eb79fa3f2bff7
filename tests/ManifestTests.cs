/*
 * Runs Manifest.exe on a manifest in a fresh temp folder and checks the files, backups and logs it
 * leaves there. RunManifest writes list.txt, points path= at that same folder and returns what the
 * program printed.
 */
using System.IO;
using Xunit;

namespace Satin.Tests
{
    public class ManifestTests
    {
        static string RunManifest(string folder, string manifest)
        {
            File.WriteAllText(Path.Combine(folder, "list.txt"), manifest);
            Run.Program("Manifest.exe", "list=./list.txt path=" + folder, folder, out string output);
            return output;
        }

        [Fact]
        public void GetBacksUpAFileThatFailsItsCheckUnlessAFailedExistsStopsIt()
        {
            string folder = Run.Folder();
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            File.WriteAllText(Path.Combine(folder, "data", "kept.txt"), "hello");
            File.WriteAllText(Path.Combine(folder, "data", "old.txt"), "hello");

            // #EXISTS fails because ./missing.txt is absent, so the #IF block and its size=1 check
            // on kept.txt are skipped; old.txt, 5 bytes against size=999, fails its check and
            // moves to backup.
            RunManifest(folder, "#SECTION(main)\n#IF()\n#EXISTS(./missing.txt)\n#GET(file=kept.txt|folder=./data|size=1)\n#ENDIF()\n"
                + "#GET(file=old.txt|folder=./data|size=999)");

            Assert.True(File.Exists(Path.Combine(folder, "data", "kept.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "data", "old.txt")));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "backup", "old.txt")));
            Assert.Contains("File size required: 999 actual size: 5", File.ReadAllText(Path.Combine(folder, "log", "manifest.log")));
            // The failed size check is logged to manifest.log only, not to error.txt.
            Assert.False(File.Exists(Path.Combine(folder, "log", "error.txt")));
        }

        [Fact]
        public void ErrorsAreLoggedWithTheirLevels()
        {
            string folder = Run.Folder();

            // Both runs append to one error.txt, each error tagged with its level.
            Run.Program("Manifest.exe", "list=./none.txt path=" + folder, folder, out string output);
            RunManifest(folder, "#SECTION(a)\n#ENDIF()\n#EOF");

            string errors = File.ReadAllText(Path.Combine(folder, "log", "error.txt"));
            Assert.Contains("[-100] list file [./none.txt] does not exist", errors);
            Assert.Contains("[-3] Error #ENDIF without matching #IF", errors);
            Assert.Contains("[-1] Command #EOF has no parameters", errors);
            // An unclosed #GET( is checked in the printed output.
            Assert.Contains("Command #GET parameter is not completed properly", RunManifest(folder, "#SECTION(a)\n#GET("));
        }
    }
}
