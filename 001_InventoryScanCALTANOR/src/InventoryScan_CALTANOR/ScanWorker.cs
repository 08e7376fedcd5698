/*
 * Runs one complete scan cycle on a BackgroundWorker thread: load configuration, find the attached
 * scanner, pull its scans, and upload them when there are any. Each stage reports a ScanStatus
 * through ReportProgress and checks CancellationPending before the next. The last ScanStatus built
 * becomes the worker's Result. GetInvScanConfig and UploadItems wrap other classes and turn their
 * failures into short and detail messages, so OnDoWork only branches on booleans.
 */
using System;
using System.Text;
using System.ComponentModel;
using InventoryScan_Common;

namespace InventoryScan_CALTANOR
{
    class ScanWorker : BackgroundWorker
    {
        private string _strApplExecPath = string.Empty;

        /// <summary>
        /// The executable path is kept for GetInvScanConfig, which passes it to
        /// Config_VMI.Initialize when the work starts.
        /// </summary>
        public ScanWorker(string ApplExecPath)
            : base()
        {
            // Both flags are needed: without them ReportProgress and CancelAsync throw
            // InvalidOperationException.
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
            _strApplExecPath = ApplExecPath;
        }

        /// <summary>
        /// Progress goes 5, 10, 20, 25, 25, 55, 95, 100. iActiveStep rises to 1 once the scanner is
        /// found, 2 once scans are read and 3 once the upload finishes, and failure statuses record
        /// the step reached.
        /// </summary>
        protected override void OnDoWork(DoWorkEventArgs e)
        {
            FOB fob = null;
            string strErrShortMsg = string.Empty;
            string strErrDtlMsg = string.Empty;
            int iNumOfScansRetrieved = 0;
            int iNumOfBadScansLost = 0;
            int iNumOfItemsSent = 0;
            string strScanDevPortName = string.Empty;
            ScanStatus ss = null;

            int iActiveStep = 0;

            try
            {

                // OPPORTUNITY TO CANCEL
                if (CancellationPending)
                {
                    // On cancel the method returns with e.Cancel set; the finally block still
                    // stores the last progress status as Result.
                    e.Cancel = true;
                    return;
                }

                // Step 1 - Initialize
                // ******************************************************
                ss = new ScanStatus(iActiveStep, "Initializing application");
                ReportProgress(5, ss);

                // Config_VMI must be initialised before the scanner or upload code runs, so a
                // failure here ends the run with the initialization error.
                if (GetInvScanConfig(out strErrShortMsg, out strErrDtlMsg))
                {

                    ss = new ScanStatus(iActiveStep, "Initialization complete");
                    ReportProgress(10, ss);

                    // OPPORTUNITY TO CANCEL
                    if (CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Step 2 - Connect to scanner
                    // ******************************************************
                    ss = new ScanStatus(iActiveStep, "Connecting to scanner");
                    ReportProgress(20, ss);

                    fob = new FOB();
                    // FindAttachedScanner yields the port name that GetScans needs. On failure
                    // only its detail message is kept, under a fixed short message.
                    if (fob.FindAttachedScanner(out strScanDevPortName, out strErrDtlMsg))
                    {
                        iActiveStep = 1;
                        ss = new ScanStatus(iActiveStep, "Scanner found");
                        ReportProgress(25, ss);

                        // OPPORTUNITY TO CANCEL
                        if (CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Step 3 - Retrieve scans from scanner
                        // ******************************************************
                        ss = new ScanStatus(iActiveStep, "Retrieving scans");
                        ReportProgress(25, ss);

                        // On success GetScans gives the counts of good and lost scans. For
                        // example, 12 good and 2 lost builds "12 scans retrieved.  2 scans lost.",
                        // and the lost part is omitted when none are lost.
                        if (fob.GetScans(strScanDevPortName, out strErrShortMsg, out strErrDtlMsg, out iNumOfScansRetrieved, out iNumOfBadScansLost, out iNumOfItemsSent))
                        {

                            StringBuilder sbMsg = new StringBuilder(iNumOfScansRetrieved.ToString());
                            sbMsg.Append(" scans retrieved.  ");
                            if (iNumOfBadScansLost > 0)
                            {
                                sbMsg.Append(iNumOfBadScansLost.ToString()).Append(" scans lost.");
                            }

                            iActiveStep = 2;
                            ss = new ScanStatus(iActiveStep, sbMsg.ToString(), iNumOfScansRetrieved, iNumOfBadScansLost);
                            ReportProgress(55, ss);

                            if (CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }

                            // Step 4 - Upload to Quavarix
                            // ******************************************************
                            int iNumOfScans = 0;
                            // With nothing retrieved the upload is skipped, and the run still
                            // finishes as success with zero items sent.
                            if (iNumOfScansRetrieved == 0)
                            {

                                ss = new ScanStatus(iActiveStep, "No scans to upload to Quavarix Inventory Solutions", iNumOfScansRetrieved, iNumOfBadScansLost);
                                ReportProgress(95, ss);

                                iActiveStep = 3;
                                ss = new ScanStatus(iActiveStep, "No Scans sent to Quavarix Inventory Solutions.");
                                ss.NumOfItemsSent = iNumOfScans;
                                ReportProgress(100, ss);

                                // all done - get out
                                ss = new ScanStatus(true, "Done");

                            }
                            else
                            {

                                ss = new ScanStatus(iActiveStep, "Uploading scans to Quavarix Inventory Solutions", iNumOfScansRetrieved, iNumOfBadScansLost);
                                ReportProgress(95, ss);

                                // UploadItems overwrites iNumOfScans with the count the upload
                                // reports, shown as NumOfItemsSent in the step-3 status.
                                if (UploadItems(out strErrShortMsg, out strErrDtlMsg, out iNumOfScans))
                                {
                                    iActiveStep = 3;
                                    ss = new ScanStatus(iActiveStep, "Scans sucessfully sent to Quavarix Inventory Solutions.");
                                    ss.NumOfItemsSent = iNumOfScans;
                                    // The success status built next replaces this one as Result,
                                    // with RetCd true, message Done, and step and counts at their
                                    // defaults.
                                    ReportProgress(100, ss);

                                    // all done - get out
                                    ss = new ScanStatus(true, "Done");

                                }
                                else
                                {
                                    // Upload failure keeps UploadItems' messages and records step
                                    // 2, since scans were already retrieved.
                                    ss = new ScanStatus(false, strErrShortMsg, strErrDtlMsg);
                                    ss.ActiveStep = iActiveStep;
                                }
                            }

                        }
                        else
                        {
                            ss = new ScanStatus(false, strErrShortMsg, strErrDtlMsg);
                            ss.ActiveStep = iActiveStep;
                        }

                    }
                    else
                    {
                        ss = new ScanStatus(false, "Error - Unable to connect to scanner.", strErrDtlMsg);
                        ss.ActiveStep = iActiveStep;
                    }

                }
                else
                {
                    ss = new ScanStatus(false, "Error - Initialization failed.  Please contact systems support for assistance.", strErrDtlMsg);
                    ss.ActiveStep = iActiveStep;
                }
            }
            catch (Exception eXcep)
            {
                // Building the error status is itself wrapped so nothing escapes OnDoWork; the
                // exception text goes into ErrDtlMsg.
                try
                {
                    ss = new ScanStatus(false, "Error: Unknown.  Please contact systems support for assistance.", eXcep.Message);
                    ss.ActiveStep = iActiveStep;
                    e.Result = ss;
                }
                catch (Exception)
                { }
            }
            finally
            {
                try
                {
                    // Whatever ss holds when the method leaves becomes Result; it is null only if
                    // the first status was never built.
                    if (ss != null)
                    {
                        e.Result = ss;
                    }
                }
                catch (Exception)
                { }
            }

        }


        // ============================================================
        // GetInvScanConfig
        // ============================================================
        private bool GetInvScanConfig(out string strErrShortMsg, out string strErrDtlMsg)
        {
            // Returns true only when Config_VMI.Initialize returns 0. Any other code, or an
            // exception, gives false with the same short message and the reason as detail.
            strErrShortMsg = string.Empty;
            strErrDtlMsg = string.Empty;
            bool ret = false;
            try
            {
                string strErrMsg = string.Empty;
                if (Config_VMI.Initialize(_strApplExecPath, out strErrMsg) != 0)
                {
                    ret = false;
                    strErrDtlMsg = strErrMsg;
                    strErrShortMsg = "Unable to initialize application.  Contact systems support for assistance.";
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception eXcep)
            {
                ret = false;
                strErrDtlMsg = "Error: " + eXcep.Message;
                strErrShortMsg = "Unable to initialize application.  Contact systems support for assistance.";
            }
            return ret;
        }

        // ============================================================
        // UploadItems
        // ============================================================
        private bool UploadItems(out string strErrShortMsg, out string strErrDtlMsg, out int iNumOfItemsSent)
        {

            bool ret = false;
            iNumOfItemsSent = 0;
            strErrShortMsg = string.Empty;
            strErrDtlMsg = string.Empty;

            try
            {
                // CALTANORItems catches its own errors; this catch covers failures around that
                // call and uses the same messages.
                CALTANORItems reorder = new CALTANORItems();
                ret = reorder.UploadItems(out strErrShortMsg, out strErrDtlMsg, out iNumOfItemsSent);
            }
            catch (Exception eXcep)
            {
                ret = false;
                strErrShortMsg = "File Upload Failed!  Please contact System Support if problem exists.";
                strErrDtlMsg = "Error- UploadItems - " + eXcep.Message;
            }
            return ret;
        }
    }
}
