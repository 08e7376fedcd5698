/*
 * Allows one running instance through a named mutex, then creates the system-tray object and runs
 * a message loop with no main form.
 */
using System;
using System.Windows.Forms;
using InventoryScan_Common;
using System.Threading;

namespace NorleVo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool createdNew = false;
            Mutex mutex = new Mutex(true, "QuavarixInventoryScan", out createdNew);

            if (!createdNew)
            {
                MessageBox.Show("An instance of Quavarix Inventory Scan  is already running.", "Quavarix Inventory Scan ");
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new CALTANOR_SystemTray();
            Application.Run();
            // Keeps the mutex reachable until the loop ends, so it cannot be collected and let a
            // second instance start.
            GC.KeepAlive(mutex);
        }

    }
}
