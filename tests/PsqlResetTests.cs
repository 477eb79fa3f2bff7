/*
 * Runs satin-psql-reset.exe against a fake service whose status is a text file under services in
 * the working folder. Install writes that file; the tests check that a Running service is stopped
 * and started again, and that a missing or stopped one is left as it was with a failure message.
 */
using System.IO;
using Xunit;

namespace Satin.Tests
{
    public class PsqlResetTests
    {
        static string Install(string folder, string status)
        {
            Directory.CreateDirectory(Path.Combine(folder, "services"));
            string service = Path.Combine(folder, "services", "Pervasive Workgroup Engine");
            File.WriteAllText(service, status);
            return service;
        }

        [Fact]
        public void RestartsTheRunningService()
        {
            string folder = Run.Folder();
            string service = Install(folder, "Running");

            Run.Program("satin-psql-reset.exe", "", folder, out string output);

            Assert.Contains("PSQL Stopped", output);
            Assert.Contains("PSQL Started", output);
            Assert.Equal("Running", File.ReadAllText(service));
        }

        [Fact]
        public void CannotStopAServiceThatIsMissingOrStopped()
        {
            string folder = Run.Folder();

            // With no service file at all the run must end on the stop failure.
            Run.Program("satin-psql-reset.exe", "", folder, out string output);
            Assert.EndsWith("Could not stop Pervasive", output);

            string service = Install(folder, "Stopped");
            Run.Program("satin-psql-reset.exe", "", folder, out output);
            Assert.EndsWith("Could not stop Pervasive", output);
            Assert.Equal("Stopped", File.ReadAllText(service));
        }
    }
}
