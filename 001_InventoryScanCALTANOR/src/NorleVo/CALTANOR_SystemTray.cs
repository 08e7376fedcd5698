/*
 * Loads the settings and opens the debug log. It then builds the tray icon and menu, and runs at
 * most one scan retrieval at a time. Retrieve starts a ScanWorker on a background thread. Each
 * progress report replaces _lastStatus and shows a short balloon. When the worker completes,
 * Retrieve is enabled again, the outcome is shown as a balloon and a summary is added to the
 * activity log. Retrieve and Cancel are always switched as a pair, so Cancel is enabled only while
 * a worker runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using InventoryScan_Common;
using InventoryScan_CALTANOR;

namespace NorleVo
{
    /// <summary>
    /// The tray icon and its menu. Retrieve runs a ScanWorker, whose progress and result are shown
    /// as balloons; each result is written to the activity log.
    /// </summary>
    class CALTANOR_SystemTray
    {
        private const string NEWLINECHAR = "\r\n";

        private NotifyIcon _notifyIcon;
        private MenuItem _mnuRetrieve;
        private MenuItem _mnuCancel;
        /// <summary>
        /// Replaced on each Retrieve, so Cancel always acts on the worker started last.
        /// </summary>
        private ScanWorker _scanWorker;
        // The last progress report: the step reached and the number of items sent.
        private ScanStatus _lastStatus;

        public CALTANOR_SystemTray()
        {
            string strErrMsg = string.Empty;
            Config_CALTANOR.Load(Application.StartupPath);
            Config_VMI.Initialize(Application.StartupPath, out strErrMsg);
            new DataDir().Exists(out strErrMsg);
            // The debug log lives in the data directory, so it is made after Initialize sets
            // DataDirPath; DumpToLog then writes through it.
            Config_VMI.LogFile = new Logger(Config_VMI.DataDirPath + "\\NorleVoDebug.txt");
            Config_VMI.DumpToLog();

            _mnuRetrieve = new MenuItem("Retrieve and upload scans", mnuRetrieve_Click);
            _mnuCancel = new MenuItem("Cancel retrieval", mnuCancel_Click);
            // Cancel starts disabled, because there is no worker to cancel until Retrieve creates
            // one.
            _mnuCancel.Enabled = false;

            _notifyIcon = new NotifyIcon();
            _notifyIcon.Icon = Icon.FromHandle(Properties.Resources.Catalog400Cover.GetHicon());
            _notifyIcon.Text = Config_VMI.AppName;
            _notifyIcon.ContextMenu = new ContextMenu(new MenuItem[] {
                _mnuRetrieve,
                _mnuCancel,
                new MenuItem("View activity log", mnuViewLog_Click),
                new MenuItem("Options", mnuOptions_Click),
                new MenuItem("-"),
                new MenuItem("Exit", mnuExit_Click) });
            _notifyIcon.Visible = true;
        }

        private void mnuRetrieve_Click(object sender, EventArgs e)
        {
            // Reset for each run, so a run that ends before any progress report writes its summary
            // from a fresh status instead of the previous run's step and count.
            _lastStatus = new ScanStatus(0, string.Empty);
            _scanWorker = new ScanWorker(Application.StartupPath);
            // Both handlers are attached before RunWorkerAsync, so no report is missed. With a
            // Windows Forms synchronization context they run on the UI thread.
            _scanWorker.ProgressChanged += ScanWorker_ProgressChanged;
            _scanWorker.RunWorkerCompleted += ScanWorker_RunWorkerCompleted;
            // Disabling Retrieve stops a second worker from replacing _scanWorker while the first
            // one still runs.
            _mnuRetrieve.Enabled = false;
            _mnuCancel.Enabled = true;
            _scanWorker.RunWorkerAsync();
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            // This only asks the worker to stop; the run ends at the worker's next check, and
            // RunWorkerCompleted then reports Cancelled.
            _scanWorker.CancelAsync();
        }

        private void ScanWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState carries a ScanStatus. Keeping it lets the completion handler report the
            // step reached and the count of items sent.
            _lastStatus = (ScanStatus)e.UserState;
            _notifyIcon.ShowBalloonTip(5000, Config_VMI.AppName, _lastStatus.Msg, ToolTipIcon.Info);
        }

        /// <summary>
        /// Result throws when the run was cancelled, so Cancelled is checked first.
        /// </summary>
        private void ScanWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _mnuRetrieve.Enabled = true;
            _mnuCancel.Enabled = false;

            // A cancelled run gets a failing status with a fixed message; otherwise the worker's
            // own status is used, and its RetCd picks the Info or Error icon below.
            ScanStatus ss = e.Cancelled ? new ScanStatus(false, "Scan retrieval cancelled.") : (ScanStatus)e.Result;
            // A successful result only says "Done"; the last progress report says what was sent.
            string strMsg = ss.RetCd ? _lastStatus.Msg : ss.Msg;
            _notifyIcon.ShowBalloonTip(10000, Config_VMI.AppName, strMsg, ss.RetCd ? ToolTipIcon.Info : ToolTipIcon.Error);

            // Each finished run appends one entry: the balloon text, the detail message, then the
            // last step and count. For example, a run with no scanner ends with "Step reached: 0
            // Items sent: 0".
            new CALTANOR_ErrorLog().Create(strMsg + NEWLINECHAR + ss.ErrDtlMsg + NEWLINECHAR
                + "Step reached: " + _lastStatus.ActiveStep + "  Items sent: " + _lastStatus.NumOfItemsSent);
        }

        private void mnuViewLog_Click(object sender, EventArgs e)
        {
            Form frmLog = new Form();
            frmLog.Text = Config_VMI.AppName + " - Activity Log";
            frmLog.Size = new Size(600, 400);
            TextBox txtLog = new TextBox();
            txtLog.Multiline = true;
            txtLog.ReadOnly = true;
            txtLog.ScrollBars = ScrollBars.Both;
            txtLog.Dock = DockStyle.Fill;
            // The log text is read once, when the window opens; entries written later appear only
            // after the window is opened again.
            txtLog.Text = new CALTANOR_ErrorLog().GetAll();
            frmLog.Controls.Add(txtLog);
            frmLog.Show();
        }

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            // Shown modally, so this handler returns only after Options closes.
            new FormOptions().ShowDialog();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // The icon is hidden before the exit so that it does not stay in the tray.
            _notifyIcon.Visible = false;
            Application.Exit();
        }
    }
}
