/*
 * Holds process-wide settings in static properties: a running flag, a timeout and a delay. The
 * static constructor sets them to true, 20 and 100. Any caller can overwrite them, and no range is
 * enforced.
 */
using System.Timers;

namespace Selvaren.Net
{
    public static class NetworkSettings
    {
        static bool isRunning;
        static int networkTimeout;
        static int networkDelay;
        static NetworkSettings()
        {
            NetworkTimeout = 20;
            NetworkDelay = 100;
            IsRunning = true;
        }
        public static bool IsRunning
        {
            get { return isRunning; }
            set { isRunning = value; }
        }

        public static int NetworkTimeout
        {
            get { return networkTimeout; }
            set { networkTimeout = value; }
        }
        public static int NetworkDelay
        {
            get { return networkDelay; }
            set { networkDelay = value; }
        }

    }
}
