/*
 * Helpers shared by the test classes: temporary folders and free ports, and writing the settings
 * and proxy files that Config_VMI reads beside the assembly. They also start and stop the Python
 * scripts under stubs/, and give reflection access to private fields and event handlers.
 * CloseMessageBoxes lets a test run code that shows message boxes without blocking, and returns
 * the boxes' texts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using InventoryScan_Common;

// Config_VMI holds static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Support
    {
        /// <summary>NorleVo.exe's folder: Config_VMI reads and writes its files there.</summary>
        public static string AppDir
        {
            // The assembly that holds Config_VMI is in the application folder, so its location
            // gives that folder.
            get { return Path.GetDirectoryName(typeof(Config_VMI).Assembly.Location); }
        }

        public static string RepoRoot
        {
            get
            {
                string dir = AppDir;
                // Climbs the parent folders until one contains "stubs". If none does,
                // GetDirectoryName returns null at the root and Path.Combine then throws.
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "norlevo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Removes every file Config_VMI may have left beside the assembly.</summary>
        public static void RemoveAppDirFiles()
        {
            // File.Delete does not throw for a missing file, so any of these may be absent.
            foreach (string name in new[] { "proxyconfig.xml", "proxyconfig.xml.old", "invscanconfig.xml" })
                File.Delete(Path.Combine(AppDir, name));
        }

        /// <summary>Writes invscanconfig.xml beside the assembly with every element it is read for.</summary>
        public static void WriteConfigFile(string basePath, string businessUnit)
        {
            // BasePath is set to the given path, so Config_VMI.Retrieve places its data folders
            // under the test's own directory.
            File.WriteAllText(Path.Combine(AppDir, "invscanconfig.xml"),
                "<configuration><InvScan>"
                + "<EzCribDataDir>scans</EzCribDataDir>"
                + "<BasePath>" + basePath + "</BasePath>"
                + "<EzCribReorderFileNm>QUALENIAReordItems.txt</EzCribReorderFileNm>"
                + "<NumOfBckupFiles>2</NumOfBckupFiles>"
                + "<NumLogFiles>3</NumLogFiles>"
                + "<DnsCheck>http://www.scanhost.example</DnsCheck>"
                + "<UploadURL>https://inventory.scanhost.example/bot/quavarixscanv1.aspx</UploadURL>"
                + "<UploadParam1>org:test,deviceid:quavarix</UploadParam1>"
                + "<UploadParam2>org:test,adaptor:agi1</UploadParam2>"
                + "<EzCribLogFileNm>ScanLog.txt</EzCribLogFileNm>"
                + "<BusinessUnit>" + businessUnit + "</BusinessUnit>"
                + "<DataDirPersisted>kept</DataDirPersisted>"
                + "</InvScan></configuration>");
        }

        /// <summary>Saves the proxy settings the way FormOptions.SaveProxyInfo does.</summary>
        public static void SaveProxy(int port)
        {
            Config_VMI.ProxyNeeded = "Y";
            Config_VMI.ProxyServerName = "127.0.0.1";
            Config_VMI.ProxyServerPort = port.ToString();
            Config_VMI.ProxyAllowRedirect = "N";
            Config_VMI.ProxyAuthenticationRequired = "N";
            Config_VMI.ProxyUserName = string.Empty;
            Config_VMI.ProxyPassword = string.Empty;
            string err;
            // A failed save throws, so the test stops before it runs against stale proxy values.
            if (Config_VMI.SaveProxyValues(out err) != 0)
                throw new Exception(err);
        }

        public static int FreePort()
        {
            // Port 0 makes the system choose a free port, which is read back before the listener
            // is closed.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts a Python stand-in from stubs/ and waits for its first line.</summary>
        public static Process StartStub(string script, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("python3", Path.Combine(RepoRoot, "stubs", script) + " " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            // The script's first output line signals that it is ready; null means its output
            // closed before any line was written.
            if (p.StandardOutput.ReadLine() == null)
                throw new Exception(script + " did not start");
            // The rest of the output is drained on a background thread, so the script never blocks
            // on a full pipe.
            new System.Threading.Thread(() => p.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            return p;
        }

        public static void Stop(Process p)
        {
            if (p != null && !p.HasExited)
            {
                // SIGTERM lets the scanner stand-in remove its /dev link.
                Process.Start("kill", p.Id.ToString()).WaitForExit();
                // Waits up to five seconds for the process to exit.
                p.WaitForExit(5000);
            }
        }

        public static T Get<T>(object o, string field)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null, and
            // the call then throws.
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>Calls a private event handler as the control would.</summary>
        public static void Raise(object o, string handler, EventArgs e = null)
        {
            // Passes a null sender and EventArgs.Empty unless e is given; exceptions from the
            // handler come back wrapped in TargetInvocationException.
            o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, e ?? EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action, closing each message box it shows; returns their texts, one per line.
        /// </summary>
        public static string CloseMessageBoxes(Action action)
        {
            string texts = string.Empty;
            // A Windows Forms timer ticks on this thread while the message box runs its own loop,
            // so it can close the box that the action is blocked on.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Only forms that have a private msgbox_text field are treated as message
                    // boxes; all other open forms are skipped.
                    FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (fi != null)
                    {
                        texts += fi.GetValue(f) + "\n";
                        f.Close();
                        // Closes one box per tick, and the break stops enumerating OpenForms once
                        // a box has been closed.
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }
    }
}
