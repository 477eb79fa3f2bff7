/*
 * Restarts the Windows service "Pervasive Workgroup Engine" from the console. Main asks
 * stopService to stop it and, only when that returns true, asks startService to start it, printing
 * a line for each outcome. Each helper builds its own ServiceController, waits up to three seconds
 * for the target status, and turns any exception, including the wait timing out, into false.
 * getService maps the service's current status to a word, or to "Null" when reading the status
 * throws.
 */
using System;
using System.ServiceProcess;

namespace satin_psql_reset
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Restarting PSQl");
            string status = getService("Pervasive Workgroup Engine");
            // Any exception from Stop or from the wait gives false here, and then no start is
            // attempted.
            bool psqlstop=stopService("Pervasive Workgroup Engine");
            if (psqlstop == false)
            {
                Console.Write("=======>Could not stop Pervasive");
            }
            else
            {
                Console.WriteLine("PSQL Stopped");
                bool psqlstart = startService("Pervasive Workgroup Engine");
                if(psqlstart==false)
                {
                    Console.Write("=======>Could not start Pervasive");
                }
                else
                    Console.WriteLine("PSQL Started");
            }
        }
        static string getService(string SERVICENAME)
        {
            ServiceController sc = new ServiceController(SERVICENAME);
            try
            {
                // ContinuePending and PausePending are not listed, so they fall to the default
                // "Status Changing".
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";
                    case ServiceControllerStatus.Stopped:
                        return "Stopped";
                    case ServiceControllerStatus.Paused:
                        return "Paused";
                    case ServiceControllerStatus.StopPending:
                        return "Stopping";
                    case ServiceControllerStatus.StartPending:
                        return "Starting";
                    default:
                        return "Status Changing";
                }
            }
            catch
            {
                return "Null";
            }
        }
        static bool startService(string SERVICENAME)
        {
            try
            {
                ServiceController serviceController = new ServiceController(SERVICENAME);

                // Wait 3 seconds
                TimeSpan timeout = TimeSpan.FromMilliseconds(3000);

                serviceController.Start();
                // WaitForStatus throws a TimeoutException if the service is not Running after
                // three seconds. The start request is not undone, so false can still leave the
                // service starting.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch
            {
                return false;
            }
            return true;
        }
        static bool stopService(string SERVICENAME)
        {
            try
            {
                ServiceController serviceController = new ServiceController(SERVICENAME);

                // Wait 3 seconds
                TimeSpan timeout = TimeSpan.FromMilliseconds(3000);

                serviceController.Stop();
                // As with starting, a timeout here returns false while the stop may still be in
                // progress.
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch
            {
                return false;
            }
            return true;

        }





    }
}
