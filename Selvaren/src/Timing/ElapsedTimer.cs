/*
 * Counts whole seconds, by local clock time, since Restart was last called.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Timing
{
    class ElapsedTimer
    {
        DateTime updateTime;
        internal int GetElapsedSeconds()
        {
            // Capped at int.MaxValue. Before the first Restart the count runs from
            // DateTime.MinValue, so it hits that cap.
            return (int)Math.Min(DateTime.Now.Subtract(updateTime).TotalSeconds, int.MaxValue);
        }
        internal void Restart()
        {
            updateTime = DateTime.Now;
        }

    }
}
