// Stand-in for the Windows service manager, which these machines lack. It replaces the framework's
// System.ServiceProcess when satin-psql-reset is not built on Windows. A service is installed when
// the file services\<name> exists under the current folder; that file holds its status word.
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped, StartPending, StopPending, Running, Paused }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message) { }
    }

    public class ServiceController
    {
        private string name;

        public ServiceController(string name)
        {
            this.name = name;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!File.Exists(StatusFile))
                    throw new InvalidOperationException("Service " + name + " was not found on this computer.");
                return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(StatusFile).Trim());
            }
        }

        private string StatusFile
        {
            get { return Path.Combine("services", name); }
        }

        public void Start()
        {
            Change(ServiceControllerStatus.Stopped, ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            Change(ServiceControllerStatus.Running, ServiceControllerStatus.Stopped);
        }

        /// <summary>
        /// Writes the end status at once, unlike Windows, where Start and Stop only send the
        /// request and the service passes through StartPending or StopPending first.
        /// </summary>
        private void Change(ServiceControllerStatus from, ServiceControllerStatus to)
        {
            if (Status != from)
                throw new InvalidOperationException("Service " + name + " is " + Status + ", not " + from + ".");
            File.WriteAllText(StatusFile, to.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Service " + name + " did not reach " + desiredStatus + ".");
                Thread.Sleep(250);
            }
        }
    }
}
