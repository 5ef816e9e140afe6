/*
 * Uses a named system mutex so that only one running copy proceeds, and any later copy gets false.
 */
using System.Threading;
using System.Windows.Forms;

namespace BrivoRia.Class
{
    public class SingleInstance
    {
        static Mutex mutex;

        internal static bool EnsureSingleInstance(string appName)
        {
            bool result;
            // result is true only when this call created the mutex, and in that case it also owns
            // it.
            SingleInstance.mutex = new Mutex(true, appName, out result);
            if (!result)
            {
                MessageBox.Show("برنامه قبلاً اجرا شده است", "توجه", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }
    }
}
