/*
 * Sleeps for the number of milliseconds given as the only argument, then prints and returns the
 * measured elapsed time; any other input returns 0 at once.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace satin_delay
{
    class Program
    {
        static int Main(string[] args)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int delay = 0;

            if( args.Length == 1 )
            {
                if ( int.TryParse( args[0], out delay ) )
                {
                    // An argument of -1 sleeps forever, and any other negative value throws.
                    Thread.Sleep(delay);
                    Console.WriteLine( watch.ElapsedMilliseconds.ToString() );
                    // The elapsed time is read a second time here, so the exit code can be
                    // slightly larger than the printed value.
                    return (int)watch.ElapsedMilliseconds;
                }
            }

            return 0;
        }
    }
}
