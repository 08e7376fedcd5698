/*
 * Keeps a rotating set of activity logs in the data directory: the current log named
 * Config_VMI.LogFileName and numbered backups with a "(+n)" suffix. Create is the entry point and
 * runs three steps in a fixed order. PurgeLogs deletes backups past the configured count,
 * ShuffleBkups copies each remaining file one number up, and CreateLog overwrites the current log
 * with a time stamp and the stored message. GetAll, helped by FindAllLogs, reads the whole set
 * back as one text block. Each method catches its own exceptions, so file-system errors do not
 * reach callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using InventoryScan_Common;

namespace InventoryScan_CALTANOR
{
    class CALTANOR_ErrorLog
    {
        // constants
        const string BKUPPREFIX = "(+";
        /// <summary>
        /// Together with BKUPPREFIX this forms backup names such as LogFileName(+2). Every name in
        /// the set starts with LogFileName, which is how the directory scans below find them.
        /// </summary>
        const string BKUPSUFFIX = ")";
        const string PATHDELIM = "\\";
        const string NEWLINECHAR = "\r\n";
        const string FILESEPERATOR = "==============================================================================";

        // instance variables
        private string _strMsg = string.Empty;

        // constructor
        public CALTANOR_ErrorLog()
        { }

        // Create log
        public bool Create(string strMsg)
        {

            // Blank or whitespace-only messages return false before any file is touched, so no
            // rotation happens without a new entry.
            if (strMsg == null || strMsg.Trim().Length == 0)
            {
                return false;
            }

            // CreateLog reads the message from this field rather than a parameter, so it must be
            // set before the rotation steps run.
            _strMsg = strMsg;

            // The error texts and return values of PurgeLogs and ShuffleBkups are discarded, and
            // Create returns true even if rotation or writing failed.
            string strErrMsg2 = String.Empty;
            // Worked order with NumOfBckupFiles = 3: PurgeLogs keeps only (+1) and (+2).
            // ShuffleBkups then copies (+2) to (+3), (+1) to (+2) and the log to (+1). Finally
            // CreateLog overwrites the log, leaving the new entry plus three backups.
            PurgeLogs(out strErrMsg2);
            ShuffleBkups(out strErrMsg2);
            CreateLog();

            return true;
        }

        // ============================================================
        // GetAll - return all log files (newest to oldest)
        // ============================================================
        public string GetAll()
        {
            // Declared outside the loop so the finally block can close a reader left open when a
            // read throws part-way through a file.
            StreamReader srReader = null;
            StringBuilder sbBuffer = null;
            string strUnableGetLogsMsg = "Unable to retrieve activity log files.";


            try
            {
                sbBuffer = new StringBuilder();

                ArrayList alFiles = null;

                // A failure to list the logs, or an empty list, yields only the fallback message.
                if (FindAllLogs(out alFiles))
                {

                    if (alFiles != null && alFiles.Count > 0)
                    {
                        // Sorting by name puts the current log first, since its name is a prefix
                        // of every backup name, followed by the backups in name order.
                        alFiles.Sort();
                        for (int i = 0; i < alFiles.Count; i++)
                        {
                            // Files are opened from Config_VMI.DataDirPath, not from the directory
                            // FindAllLogs located, so both must name the same folder.
                            srReader = new StreamReader(InventoryScan_Common.Config_VMI.DataDirPath + PATHDELIM + alFiles[i]);

                            string strRead;
                            while ((strRead = srReader.ReadLine()) != null)
                            {
                                sbBuffer.Append(strRead).Append(NEWLINECHAR);
                            }
                            srReader.Close();
                            // ReadLine strips line endings, so each line was re-terminated with
                            // CRLF; a row of '=' then follows every file, including the last.
                            sbBuffer.Append(FILESEPERATOR).Append(NEWLINECHAR);
                        }
                    }
                    else
                    {
                        sbBuffer.Append(strUnableGetLogsMsg);
                    }
                }
                else
                {
                    sbBuffer.Append(strUnableGetLogsMsg);
                }

            }
            catch (Exception)
            {
                // An exception part-way appends the fallback text after whatever was already
                // gathered, so the result can be partial log text followed by the message.
                sbBuffer.Append(strUnableGetLogsMsg);
            }
            finally
            {
                try
                {
                    if (srReader != null)
                    {
                        srReader.Close();
                        srReader.Dispose();
                    }
                }
                catch (Exception) { }

            }

            return sbBuffer.ToString();
        }

        // ============================================================
        // FindAllLogs
        // ============================================================
        private bool FindAllLogs(out ArrayList aLogs)
        {
            // Returns true with the bare names of the data-directory files whose names start with
            // LogFileName, compared case-sensitively. Returns false when BasePath has not exactly
            // one subdirectory matching DataDirName, or when listing throws.
            aLogs = null;
            try
            {

                aLogs = new ArrayList();

                DirectoryInfo dInfoApplDrv = new DirectoryInfo(Config_VMI.BasePath);

                DirectoryInfo[] aDInfoDir = dInfoApplDrv.GetDirectories();
                aDInfoDir = dInfoApplDrv.GetDirectories(Config_VMI.DataDirName);

                if (aDInfoDir.Length != 1)
                {
                    return false;  // cannot find data dir
                }

                string FullDirPath = aDInfoDir[0].FullName + "\\";

                FileInfo[] fInfoFileArr = aDInfoDir[0].GetFiles();

                for (int i = 0; i < fInfoFileArr.Length; i++)
                {
                    // Names shorter than LogFileName are skipped so Substring cannot throw; any
                    // other file that merely starts with the log name is also picked up.
                    if (fInfoFileArr[i].Name.Length >= Config_VMI.LogFileName.Length)
                    {
                        string strSubStr = fInfoFileArr[i].Name.Substring(0, Config_VMI.LogFileName.Length);

                        if (strSubStr.Equals(Config_VMI.LogFileName))
                        {
                            aLogs.Add(fInfoFileArr[i].Name);
                        }

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        // ============================================================
        // CreateLog
        // ============================================================
        public void CreateLog()
        {

            StreamWriter swWriter = null;
            DataDir dataDir = null;

            try
            {
                // Writing happens only when DataDir.Exists reports the data directory present;
                // otherwise nothing is written and no error is raised.
                dataDir = new DataDir();

                string strMsg = string.Empty;
                if (dataDir.Exists(out strMsg))
                {
                    string strLogPath = Config_VMI.DataDirPath + @"\" + Config_VMI.LogFileName;
                    // With append set to false this overwrites the current log, which is why
                    // ShuffleBkups must first copy it to (+1). The file then holds a time-stamp
                    // line and the message line.
                    swWriter = new StreamWriter(strLogPath, false);
                    swWriter.WriteLine(string.Format("{0:G} ", DateTime.Now));
                    swWriter.WriteLine(string.Format("{0} ", _strMsg));
                }
            }
            catch (Exception)
            { }
            finally
            {
                try
                {
                    if (swWriter != null)
                    {
                        swWriter.Close();
                    }
                }
                catch (Exception) { }

            }

        }

        // ============================================================
        // PurgeLogs
        // ============================================================
        private int PurgeLogs(out string ErrMsg)
        {
            // Returns 0 on success. Returns 1 when the data directory is not found exactly once or
            // any step throws, with the reason in ErrMsg.
            ErrMsg = string.Empty;
            int ret = 0;

            try
            {
                // an array containing backup file names used to compare
                ArrayList aFilesToKeep = new ArrayList();

                int iBkupNbr;
                int iNumBkups = Config_VMI.NumOfBckupFiles;
                // Builds the names to keep, backups 1 through NumOfBckupFiles - 1; a count of 3
                // keeps (+1) and (+2). A count of 1 or less keeps no backups.
                for (int i = 0; i < iNumBkups - 1; i++)
                {
                    iBkupNbr = i + 1;
                    StringBuilder BkupFileName = new StringBuilder(Config_VMI.LogFileName);
                    BkupFileName.Append(BKUPPREFIX).Append(iBkupNbr).Append(BKUPSUFFIX);
                    aFilesToKeep.Add(BkupFileName.ToString());
                }

                //**************************************
                // build array of log file names to check
                ArrayList aFilesToCheck = new ArrayList();
                DirectoryInfo dInfoApplDrv = new DirectoryInfo(Config_VMI.BasePath);

                DirectoryInfo[] aDInfoDir = dInfoApplDrv.GetDirectories();
                aDInfoDir = dInfoApplDrv.GetDirectories(Config_VMI.DataDirName);

                if (aDInfoDir.Length != 1)
                {
                    ErrMsg = "Directory not found.";
                    return 1;  // it exists in main program, so should always be found here
                }

                string FullDirPath = aDInfoDir[0].FullName + "\\";

                FileInfo[] fInfoFileArr = aDInfoDir[0].GetFiles();

                for (int i = 0; i < fInfoFileArr.Length; i++)
                {
                    if (fInfoFileArr[i].Name.Length >= Config_VMI.LogFileName.Length)
                    {
                        string strSubStr = fInfoFileArr[i].Name.Substring(0, Config_VMI.LogFileName.Length);

                        if (strSubStr.Equals(Config_VMI.LogFileName))
                        {
                            aFilesToCheck.Add(fInfoFileArr[i].Name);
                        }

                    }
                }

                //**************************************
                // check for files to delete
                // GetFiles is not sorted. Sorted, position 0 is the latest log, whose name is a
                // prefix of every backup name, so the loop starts at 1.
                aFilesToCheck.Sort();
                for (int j = 1; j < aFilesToCheck.Count; j++)
                {
                    string strCheckName = (string)aFilesToCheck[j];
                    bool bMatch = false;

                    for (int k = 0; k < aFilesToKeep.Count; k++)
                    {
                        if (strCheckName.Equals((string)aFilesToKeep[k]))
                        {
                            bMatch = true;
                        }
                    }

                    // Any listed file after index 0 that is not on the keep list is deleted. That
                    // includes higher-numbered backups and other files sharing the log-name
                    // prefix.
                    if (!bMatch)
                    {
                        File.Delete(Config_VMI.DataDirPath + @"\" + strCheckName);
                    }
                }
            }
            catch (Exception eXcep)
            {
                ret = 1;
                ErrMsg = "Error: " + eXcep.Message;
            }

            return ret;
        }

        // ============================================================
        // ShuffleBkups - copy log files down one div
        // ============================================================
        private bool ShuffleBkups(out string strRetMsg)
        {
            // Returns true unless an exception occurs, in which case its message goes into
            // strRetMsg. A missing or ambiguous data directory leaves everything untouched and
            // still returns true.
            strRetMsg = string.Empty;
            bool ret = true;  // success

            DirectoryInfo dInfoApplDrv = null;
            DirectoryInfo[] aDInfoDirs = null;
            FileInfo[] fInfoFiles = null;
            string FullDirPath = null;
            List<FileInfo> lstFInfoFiles = null;

            try
            {

                lstFInfoFiles = new List<FileInfo>();

                dInfoApplDrv = new DirectoryInfo(Config_VMI.BasePath);

                aDInfoDirs = dInfoApplDrv.GetDirectories();
                aDInfoDirs = dInfoApplDrv.GetDirectories(Config_VMI.DataDirName);

                if (aDInfoDirs.Length == 1)
                {
                    FullDirPath = aDInfoDirs[0].FullName;
                    fInfoFiles = aDInfoDirs[0].GetFiles();

                    for (int i = 0; i < fInfoFiles.Length; i++)
                    {
                        if (fInfoFiles[i].Name.Length >= Config_VMI.LogFileName.Length)
                        {
                            string strSubStr = fInfoFiles[i].Name.Substring(0, Config_VMI.LogFileName.Length);

                            if (strSubStr.Equals(Config_VMI.LogFileName))
                            {
                                lstFInfoFiles.Add(fInfoFiles[i]);
                            }
                        }
                    }

                    StringBuilder sbFileName = new StringBuilder();
                    bool bMatch = false;
                    // start on the highest numbered log
                    for (int i = lstFInfoFiles.Count - 1; i >= 0; i--)
                    {
                        FileInfo fInfoDstFileObj = null;
                        string strFileNameToFind = null;
                        if (i != 0)
                        {
                            strFileNameToFind = Config_VMI.LogFileName + BKUPPREFIX + i + BKUPSUFFIX;
                        }
                        else
                        {
                            strFileNameToFind = Config_VMI.LogFileName;
                        }

                        bMatch = false;
                        // The search stops at the first exact name match. A number with no
                        // matching file is skipped, and only numbers up to count - 1 are looked
                        // for.
                        for (int j = 0; j < lstFInfoFiles.Count && !bMatch; j++)
                        {
                            FileInfo fInfoTmp = lstFInfoFiles[j];

                            if (fInfoTmp.Name.Equals(strFileNameToFind))
                            {
                                bMatch = true;
                                fInfoDstFileObj = lstFInfoFiles[j];
                            }
                        }

                        if (bMatch)
                        {
                            int iBkupNum = i + 1;
                            sbFileName.Length = 0;
                            sbFileName.Append(FullDirPath).Append(@"\").Append(Config_VMI.LogFileName);
                            sbFileName.Append(BKUPPREFIX).Append(iBkupNum).Append(BKUPSUFFIX);

                            // Overwrite is true, so an existing higher backup is replaced. CopyTo
                            // leaves the source in place, so the current log is still there for
                            // CreateLog to overwrite.
                            fInfoDstFileObj.CopyTo(sbFileName.ToString(), true);

                        }

                    }

                }   // end - if length == 1
            }
            catch (Exception eXcep)
            {
                strRetMsg = eXcep.Message;
                ret = false;  // failure
            }

            return ret;
        }

    }
}
