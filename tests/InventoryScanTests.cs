/*
 * End-to-end tests of scan retrieval and its UI. A ScanWorker reads scans from a Python scanner
 * script reached through ScannerLink and saves them to the reorder file. It then uploads them
 * through the proxy port to a Python upload server script, which stores each upload in a
 * "received" folder. Each test chooses its own base path and free port, and a finally block stops
 * each script so a failed assertion does not leave it running. Other tests drive the activity log,
 * the options form and the tray menu through Support's reflection helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InventoryScan_CALTANOR;
using InventoryScan_Common;
using NorleVo;
using Xunit;

namespace Tests
{
    public class InventoryScanTests : IDisposable
    {
        /// <summary>
        /// The scanner script is told to create this link, and the worker has to find the scanner
        /// there.
        /// </summary>
        const string ScannerLink = "/dev/ttyUSB7";

        public void Dispose()
        {
            Support.RemoveAppDirFiles();
        }

        /// <summary>Runs a ScanWorker as the tray does, pumping its progress on this thread.</summary>
        static ScanStatus RunScanWorker(string basePath, List<ScanStatus> progress, string cancelAt = null)
        {
            // Without this context, BackgroundWorker would raise ProgressChanged and
            // RunWorkerCompleted on pool threads. With it, they are posted to this thread and run
            // by DoEvents below.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            ScanWorker worker = new ScanWorker(basePath);
            RunWorkerCompletedEventArgs done = null;
            worker.ProgressChanged += (s, e) =>
            {
                progress.Add((ScanStatus)e.UserState);
                // Cancelling from inside the progress handler, as soon as the chosen message
                // arrives, stops the run at a known point.
                if (progress[progress.Count - 1].Msg == cancelAt)
                    worker.CancelAsync();
            };
            worker.RunWorkerCompleted += (s, e) => done = e;
            worker.RunWorkerAsync();
            // Pumps messages until the run completes; there is no time-out, so a worker that never
            // finishes hangs the test.
            while (done == null)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Null marks a cancelled run, because reading Result then would throw.
            return done.Cancelled ? null : (ScanStatus)done.Result;
        }

        [Fact]
        public void Retrieve_uploads_the_scans_then_finds_the_scanner_cleared()
        {
            string basePath = Support.NewTempDir();
            string store = Path.Combine(basePath, "received");
            int port = Support.FreePort();
            Process server = Support.StartStub("uploadserver/upload_stub.py", port + " " + store);
            // Four scans. 1002|5 uses a different separator yet is still read as item 1002 with
            // quantity 5, and ABC@x is the one scan lost.
            Process scanner = Support.StartStub("scanner/scanner_stub.py", "--link " + ScannerLink + " 1001@2 1002|5 1001@3 ABC@x");
            try
            {
                Support.SaveProxy(port);
                List<ScanStatus> progress = new List<ScanStatus>();
                ScanStatus result = RunScanWorker(basePath, progress);

                Assert.True(result.RetCd, result.Msg + " " + result.ErrDtlMsg);
                // The lost count is added to the count message, and NumOfBadScans carries it as a
                // number.
                Assert.Contains(progress, s => s.Msg == "3 scans retrieved.  1 scans lost." && s.NumOfBadScans == 1);
                ScanStatus last = progress[progress.Count - 1];
                // The last report is at step 3, with 2 distinct items sent after the two 1001
                // scans are merged.
                Assert.Equal(3, last.ActiveStep);
                Assert.Equal(2, last.NumOfItemsSent);
                // Repeated items are summed, the bad barcode is left out.
                Assert.Equal(new[] { "O71001@5", "O71002@5" }, File.ReadAllLines(Path.Combine(store, "1-QUALENIAReordItems.txt")));
                // The upload carries a param file alongside the item file.
                Assert.StartsWith("org:prod01,", File.ReadAllText(Path.Combine(store, "1-param.txt")));
                // After the upload, the reorder file is renamed with a "(+1)" suffix, so the same
                // items are not sent again.
                Assert.True(File.Exists(Path.Combine(basePath, "data", "QUALENIAReordItems.txt(+1)")));
                Assert.False(File.Exists(Path.Combine(basePath, "data", "QUALENIAReordItems.txt")));

                progress.Clear();
                // The second run finds the scanner already cleared, so it sends nothing and the
                // server still holds a single upload.
                result = RunScanWorker(basePath, progress);
                Assert.True(result.RetCd);
                Assert.Equal("No Scans sent to Quavarix Inventory Solutions.", progress[progress.Count - 1].Msg);
                Assert.Single(Directory.GetFiles(store, "*-param.txt"));
            }
            finally
            {
                Support.Stop(scanner);
                Support.Stop(server);
            }
        }

        [Fact]
        public void Retrieve_reads_every_scan_of_a_reply_longer_than_one_read()
        {
            // 400 scans take more bytes than the port buffers at once.
            string basePath = Support.NewTempDir();
            string barcodes = Path.Combine(basePath, "barcodes.txt");
            List<string> lines = new List<string>();
            // Item numbers 10001 to 10400, each with quantity 1, so no two merge and all 400 lines
            // reach the reorder file.
            for (int i = 10001; i <= 10400; i++)
                lines.Add(i + "@1");
            File.WriteAllLines(barcodes, lines);
            Process scanner = Support.StartStub("scanner/scanner_stub.py", "--link " + ScannerLink + " --file " + barcodes);
            try
            {
                // No server listens on this port, so the upload cannot succeed; only the retrieval
                // is checked.
                Support.SaveProxy(Support.FreePort());
                List<ScanStatus> progress = new List<ScanStatus>();
                ScanStatus result = RunScanWorker(basePath, progress);

                // With no lost scans, the message ends right after the two spaces that follow the
                // count.
                Assert.True(progress.Exists(s => s.Msg == "400 scans retrieved.  "), result.Msg + " " + result.ErrDtlMsg);
                Assert.Equal(400, File.ReadAllLines(Path.Combine(basePath, "data", "QUALENIAReordItems.txt")).Length);
                // The barcode file is empty afterwards, which shows the scans were cleared from
                // the scanner after being read.
                Assert.Equal("", File.ReadAllText(barcodes));
            }
            finally
            {
                Support.Stop(scanner);
            }
        }

        [Fact]
        public void Retrieve_without_a_scanner_stops_at_step_zero()
        {
            List<ScanStatus> progress = new List<ScanStatus>();
            // No scanner script runs here, so the worker fails at step 0.
            ScanStatus result = RunScanWorker(Support.NewTempDir(), progress);

            Assert.False(result.RetCd);
            Assert.Equal("Error - Unable to connect to scanner.", result.Msg);
            Assert.Equal(0, result.ActiveStep);
        }

        [Fact]
        public void Cancel_during_the_scanner_search_stops_before_the_scans_are_read()
        {
            string barcodes = Path.Combine(Support.NewTempDir(), "barcodes.txt");
            File.WriteAllText(barcodes, "1001@2\n");
            Process scanner = Support.StartStub("scanner/scanner_stub.py", "--link " + ScannerLink + " --file " + barcodes);
            try
            {
                List<ScanStatus> progress = new List<ScanStatus>();
                // Cancel is requested on the "Connecting to scanner" report. The worker still
                // reports "Scanner found" before it stops, and the barcode file keeps its scan, so
                // nothing was read or cleared.
                Assert.Null(RunScanWorker(Support.NewTempDir(), progress, "Connecting to scanner"));
                Assert.Equal("Scanner found", progress[progress.Count - 1].Msg);
                Assert.Equal("1001@2\n", File.ReadAllText(barcodes));
            }
            finally
            {
                Support.Stop(scanner);
            }
        }

        [Fact]
        public void Upload_failures_each_give_their_own_message()
        {
            string basePath = Support.NewTempDir();
            string store = Path.Combine(basePath, "received");
            int port = Support.FreePort();
            string shortMsg, dtlMsg, err;
            int sent;
            Support.SaveProxy(port);
            // Initialize comes after the proxy values are saved, so Config_VMI loads them for the
            // uploads below.
            Config_VMI.Initialize(basePath, out err);

            // Nothing listens on the proxy port: the connectivity check fails.
            Assert.False(new CALTANORItems().UploadItems(out shortMsg, out dtlMsg, out sent));
            Assert.Equal("Internet connectivity not available.  Try again later.", shortMsg);

            Process server = Support.StartStub("uploadserver/upload_stub.py", port + " " + store);
            try
            {
                // An unknown business unit sends an empty param, which the server refuses.
                Support.WriteConfigFile(basePath, "ACME");
                Assert.Equal(0, Config_VMI.Retrieve(out err));
                ReorderItems reorder = new ReorderItems();
                Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(1001, 5), false, out err, out _));
                Assert.False(new CALTANORItems().UploadItems(out shortMsg, out dtlMsg, out sent));
                Assert.Equal("File Upload Failed!  Please contact System Support if problem exists.", shortMsg);
                // A refused upload sends nothing and stores nothing, and it keeps the reorder file
                // for the next attempt.
                Assert.Equal(0, sent);
                Assert.Empty(Directory.GetFiles(store));
                Assert.True(reorder.UploadFileExists());

                // With the reorder file gone, the check for items fails first and gives its own
                // message.
                File.Delete(Path.Combine(basePath, "scans", "QUALENIAReordItems.txt"));
                Assert.False(new CALTANORItems().UploadItems(out shortMsg, out dtlMsg, out sent));
                Assert.Equal("There are no items to be sent at this time.", shortMsg);
            }
            finally
            {
                Support.Stop(server);
            }
        }

        [Fact]
        public void Activity_log_keeps_the_newest_entries_first()
        {
            string err;
            Config_VMI.Initialize(Support.NewTempDir(), out err);
            CALTANOR_ErrorLog log = new CALTANOR_ErrorLog();

            // An entry of only whitespace is refused and returns false.
            Assert.False(log.Create("  "));
            for (int i = 1; i <= 7; i++)
                Assert.True(log.Create("entry " + i));

            // NumOfBckupFiles 4 keeps the current log and four backups.
            string all = log.GetAll();
            int at = -1;
            // Entries must appear newest first, so each index has to lie past the previous one.
            foreach (int i in new[] { 7, 6, 5, 4, 3 })
            {
                int next = all.IndexOf("entry " + i);
                Assert.True(next > at, "entry " + i + " out of place in:\n" + all);
                at = next;
            }
            Assert.DoesNotContain("entry 2", all);

            // Viewing the logs leaves none of them open: the next entry is still written.
            Assert.True(log.Create("entry 8"));
            Assert.Contains("entry 8", log.GetAll());
        }

        [Fact]
        public void Options_check_their_fields_before_saving()
        {
            string err;
            Config_VMI.Initialize(Support.NewTempDir(), out err);
            FormOptions form = new FormOptions();
            // Load fills the fields from Config_VMI before the test changes them.
            Support.Raise(form, "FormOptions_Load");
            Support.Get<CheckBox>(form, "chkProxy").Checked = true;
            Support.Get<CheckBox>(form, "chkAuthentication").Checked = true;
            Support.Get<TextBox>(form, "txtProxyServerPort").Text = "80a";

            string shown = Support.CloseMessageBoxes(() => Support.Raise(form, "btnOk_Click"));
            // All failed checks go into one message box, each line ending in a newline, and
            // CloseMessageBoxes adds its own newline after the box.
            Assert.Equal("Server Name is empty.  Must provide Server Name.\n"
                + "Port Number is not numeric.  Must provide numeric Port Number.\n"
                + "User Name is empty.  Must provide User Name.\n"
                + "Password is empty.  Must provide Password.\n\n", shown);
            // No file is written while any check fails.
            Assert.False(File.Exists(Path.Combine(Support.AppDir, "proxyconfig.xml")));

            Support.Get<TextBox>(form, "txtProxyServerPort").Text = "";
            Support.Get<CheckBox>(form, "chkAuthentication").Checked = false;
            Support.Get<TextBox>(form, "txtProxyServerName").Text = "127.0.0.1";
            shown = Support.CloseMessageBoxes(() => Support.Raise(form, "btnOk_Click"));
            // An empty port gets its own message, separate from the non-numeric one; with
            // authentication off, the user name and password are not checked.
            Assert.Equal("Port Number is empty.  Must provide Port Number.\n\n", shown);

            // Test uses the values on the form: nothing listens on this port.
            Support.Get<TextBox>(form, "txtProxyServerPort").Text = Support.FreePort().ToString();
            shown = Support.CloseMessageBoxes(() => Support.Raise(form, "btnTest_Click"));
            Assert.Equal("Internet connectivity not available.\n", shown);
        }

        [Fact]
        public void Options_save_encrypted_and_are_read_back_at_the_next_start()
        {
            string err;
            string basePath = Support.NewTempDir();
            Config_VMI.Initialize(basePath, out err);
            FormOptions form = new FormOptions();
            Support.Raise(form, "FormOptions_Load");
            Support.Get<CheckBox>(form, "chkProxy").Checked = true;
            Support.Get<TextBox>(form, "txtProxyServerName").Text = "127.0.0.1";
            Support.Get<TextBox>(form, "txtProxyServerPort").Text = "8080";
            Support.Raise(form, "btnOk_Click");

            string file = File.ReadAllText(Path.Combine(Support.AppDir, "proxyconfig.xml"));
            // The saved file holds neither value in plain text.
            Assert.DoesNotContain("127.0.0.1", file);
            Assert.DoesNotContain("8080", file);

            Config_VMI.ProxyServerName = "changed in memory";
            // Initialize reads the file again and decrypts it, replacing the value changed in
            // memory.
            Assert.Equal(0, Config_VMI.Initialize(basePath, out err));
            Assert.Equal("Y", Config_VMI.ProxyNeeded);
            Assert.Equal("127.0.0.1", Config_VMI.ProxyServerName);
            Assert.Equal("8080", Config_VMI.ProxyServerPort);

            // Reset shows the saved values again; Cancel closes without saving.
            form = new FormOptions();
            Support.Raise(form, "FormOptions_Load");
            TextBox name = Support.Get<TextBox>(form, "txtProxyServerName");
            Assert.Equal("127.0.0.1", name.Text);
            name.Text = "proxy.example";
            Support.Raise(form, "btnReset_Click");
            Assert.Equal("127.0.0.1", name.Text);
            name.Text = "proxy.example";
            Support.Raise(form, "btnCancel_Click");
            // The file is left unchanged by Cancel.
            Assert.Equal(file, File.ReadAllText(Path.Combine(Support.AppDir, "proxyconfig.xml")));

            // A value that does not decrypt fails the start.
            File.WriteAllText(Path.Combine(Support.AppDir, "proxyconfig.xml"), file.Replace("<ProxyServerName>", "<ProxyServerName>x"));
            // The altered value no longer decrypts, so Initialize returns 1.
            Assert.Equal(1, Config_VMI.Initialize(basePath, out err));
        }

        [Fact]
        public void Tray_offers_cancel_only_while_a_run_goes_and_logs_each_result()
        {
            // The tray's worker needs a Windows Forms context, so that its completion runs on this
            // thread during DoEvents and enables Retrieve again.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            CALTANOR_SystemTray tray = new CALTANOR_SystemTray();
            MenuItem retrieve = Support.Get<MenuItem>(tray, "_mnuRetrieve");
            MenuItem cancel = Support.Get<MenuItem>(tray, "_mnuCancel");
            try
            {
                Assert.False(cancel.Enabled);
                // No scanner runs, so the run fails at the connection step.
                Support.Raise(tray, "mnuRetrieve_Click");
                Assert.True(cancel.Enabled);
                Assert.False(retrieve.Enabled);
                // Only the completion handler enables Retrieve again, so this loop waits for the
                // run to end.
                while (!retrieve.Enabled)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.False(cancel.Enabled);

                // Raises a cancelled completion by hand, with no error, no state and cancelled set
                // to true.
                Support.Raise(tray, "ScanWorker_RunWorkerCompleted", new RunWorkerCompletedEventArgs(null, null, true));
                string all = new CALTANOR_ErrorLog().GetAll();
                // The cancelled entry is written after the failed run, yet it is found first
                // because the log lists the newest entries first.
                Assert.True(all.IndexOf("Scan retrieval cancelled.") < all.IndexOf("Error - Unable to connect to scanner."), all);
                Assert.Contains("Step reached: 0  Items sent: 0", all);
            }
            finally
            {
                Support.Get<NotifyIcon>(tray, "_notifyIcon").Dispose();
                // The tray keeps its data under the test host's startup path, so that folder is
                // deleted here.
                Directory.Delete(Path.Combine(Application.StartupPath, "data"), true);
            }
        }
    }
}
