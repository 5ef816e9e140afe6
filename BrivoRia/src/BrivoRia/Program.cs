using System;
using System.Windows.Forms;
using BrivoRia.Class;

namespace BrivoRia
{
    static class Program
    {
        /// <summary>
        /// Starts the main window; a second copy of the program only shows a message and ends.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (!SingleInstance.EnsureSingleInstance("BrivoRia"))
            {
                return;
            }
            Application.Run(new Form1());
        }
    }
}
