/*
 * Creates the directory named by the first argument, exiting 0 on success or -1 after printing any
 * error.
 */
using System.IO;

namespace satin_make_dir {
    class Program {
        static int Main(string[] args) {
            try {
                // A missing argument also throws here and is reported by the catch.
                Directory.CreateDirectory(args[0]);
            }
            catch (System.Exception e) {
                System.Console.WriteLine("Error creating directory: " + e.Message);
                return -1;
            }

            return 0;
        }
    }
}
