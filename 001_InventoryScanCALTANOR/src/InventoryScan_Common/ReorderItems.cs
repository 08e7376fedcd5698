/*
 * Keeps a line-per-item reorder file at the path held by Config_VMI, and lets callers add or
 * change an item, append a batch of scans, count and list items, and upload the file as a
 * multipart HTTP POST. After a successful upload it rotates numbered backup copies. Most rewrites
 * go through a sibling file whose name is the full path with "tmp" appended. Each line of the
 * original is read, parsed with ReorderItemsDtl.SetDtlFromFileLn and written back in its
 * GetLnToWriteToFile form, and the tmp file is copied over the original only when no error
 * occurred. Upload runs RemoveQty0ItemsFromFile, then GetNumOfItems (which purges again), then
 * UploadFile and CheckResponse, then CreateBackupFile and DeleteOldBackups. The strPrefix field is
 * the only state shared between methods: each method overwrites it on entry, so once a nested call
 * returns, the caller's later log lines carry the callee's label.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Net;
using System.Xml;

namespace InventoryScan_Common
{
    /// <summary>
    /// Holds no item data in memory. Every call reads or writes the files named by Config_VMI, so
    /// separate instances share data only through the disk. Most methods catch exceptions
    /// themselves and report through a 0/1 or bool result plus an out message.
    /// </summary>
    public class ReorderItems
    {
        /*******************************************************************/
        /*                        PUBLIC VARIABLES                         */
        /*******************************************************************/
        #region Public_Variables

        #endregion
        /*******************************************************************/
        /*                       PRIVATE CONSTANTS                         */
        /*******************************************************************/
        #region Private_Constants

        /// <summary>
        /// Backup Filename prefix
        /// </summary>
        private readonly string _BkupPrefix = "(+";
        /// <summary>
        /// Backup Filename suffix
        /// </summary>
        private readonly string _BkupSuffix = ")";
        
        #endregion
        /*******************************************************************/
        /*                        PRIVATE VARIABLES                        */
        /*******************************************************************/
        #region Private_Variables

        /// <summary>
        /// Classes name for log.
        /// ClassName.MethodName --> 
        /// </summary>
        private string strPrefix = string.Empty;

        #endregion
        /*******************************************************************/
        /*                      PUBLIC METHODS/PROPERTIES                  */
        /*******************************************************************/
        #region Public_Methods_Props

        public int AddOrChngItem(ReorderItemsDtl mDtlLn, bool bModify, out string outErr, out bool bDupItem)
        {
            // Both out values are set first so every early return leaves them defined. The method
            // returns 0 on success and 1 on any failure, with the reason in outErr.
            bDupItem = false;
            outErr = string.Empty;
            DataDir ddFld = null;

            // WriteToFile replaces this label again when it is entered.
            strPrefix = "ReorderItems.AddOrChngItem --> ";
            try
            {
                // check input dtlLn
                if (!mDtlLn.IsDataValid(out outErr))
                {
                    // Invalid input stops the method before any file is opened; outErr already
                    // holds the text that IsDataValid produced.
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
                    return 1;
                }
                // check for Data Dir
                ddFld = new DataDir();
                // Checking the folder here means WriteToFile is never reached without the data
                // directory. DataDir.Exists fills outErr when it fails.
                if (!ddFld.Exists(out outErr))
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
                    return 1;
                }
            }
            catch (Exception fieldEx)
            {
                // An exception here, such as one from a null mDtlLn, is reported as 1, but outErr
                // is not updated, so it holds only what was assigned before the throw.
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + fieldEx.Message);
                return 1;
            }

            // create and open Tmp file for write
            // read initial file sequentialy 
            //      if not found in input then copy record to new
            //      if found in input 
            //          if found false then copy record to new
            //          if found true then
            //              if modify then write input line to new 
            //              if not modify warn user and copy record to new 
            // copy Tmp to initial file
            // delete tmp file
            return WriteToFile(mDtlLn, bModify, out outErr, out bDupItem);
        }

        public int GetNumOfItems()
        {
            // The result is the number of lines left after zero-quantity lines are purged. It is 0
            // when the file does not exist.
            int retVal = 0;
            StreamReader sr = null;
            string strErrMsg = null;


            strPrefix = "ReorderItems.GetNumOfItems --> ";
            try
            {
                // if there is no data in the reorder file, don't report
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");
                // A missing file skips both the purge and the count, so the method returns 0
                // without creating anything.
                if (File.Exists(Config_VMI.ReorderFullFileName))
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Reorder File Exists, remove qty 0 items from file.");

                    // ignore return when not 0, the qty 0 will just be ignored.
                    RemoveQty0ItemsFromFile(out strErrMsg);

                    // The reader is opened after the purge, so the count reflects the rewritten
                    // file. If the purge hit a format error, the original file is kept and
                    // counted, including its zero-quantity and unparsable lines.
                    sr = new StreamReader(Config_VMI.ReorderFullFileName);
                    // Every line counts, blank ones included. For example, a file with three item
                    // lines and a trailing empty line returns 4.
                    while (sr.ReadLine() != null)
                    {
                        retVal++;
                    }
                }
            }
            catch (Exception exMsg)
            {
                // An exception part way through leaves retVal at the number of lines counted so
                // far, and that partial count is returned.
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + exMsg.Message);
            }
            finally
            {
                try
                {
                    // The reader is closed in finally so the reorder file is not left open for
                    // later rewrites or uploads, even when reading throws.
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                    }
                    sr = null;
                }
                catch (Exception exMsg)
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + exMsg.Message);
                }
            }
            
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");

            return retVal;
        }
        private bool RemoveQty0ItemsFromFile(out string outErr)
        {
            // Returns true only when every line parsed and the tmp file replaced the original.
            // Calling this with no reorder file makes the StreamReader throw, so the result is
            // false with a message.
            bool bRetVal = true;
            outErr = string.Empty;
            StreamWriter stOut = null;
            StreamReader stIn = null;
            // "tmp" is appended directly to the full path with no separator, so the tmp file sits
            // in the same folder as the original.
            string tmpFullFileName = Config_VMI.ReorderFullFileName + "tmp";

            strPrefix = "ReorderItems.RemoveQty0ItemsFromFile --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // Read input file
                stIn = new StreamReader(Config_VMI.ReorderFullFileName);
                // Create and open Tmp file for write
                stOut = new StreamWriter(tmpFullFileName, false);

                string strLn = null;
                ReorderItemsDtl rDtlLn = null;

                // Each line is rebuilt from its parsed fields rather than copied raw, so the
                // rewritten file holds the normalized form produced by GetLnToWriteToFile.
                while ((strLn = stIn.ReadLine()) != null)
                {
                    rDtlLn = new ReorderItemsDtl();
                    // retVal = 0, true for success
                    if (rDtlLn.SetDtlFromFileLn(strLn) == 0)
                    {
                        // only write items with a quantity
                        if (rDtlLn.Qty > 0)
                        {
                            // Lines with a quantity of 0 or less are left out of the tmp file,
                            // which is how they are removed.
                            stOut.WriteLine(rDtlLn.GetLnToWriteToFile());
                        }
                    }
                    else
                    {
                        // An unparsable line is not written to tmp, and the loop goes on so every
                        // bad line is logged. Because bRetVal becomes false, the tmp file is never
                        // copied back, and the original, bad lines included, stays as it was.
                        bRetVal = false;
                        outErr = "Record format error.";
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
                    }
                }
                // Buffered lines must reach the tmp file before it is copied over the original.
                stOut.Flush();
            }
            catch (Exception exMsg)
            {
                bRetVal = false;
                outErr = "Removing quantity of zeroes from Reorder File failed - " + exMsg.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
            }
            finally
            {
                // Both streams are closed before the copy below, because the original is still
                // open for reading through stIn until then and the tmp file may still hold
                // unwritten data.
                try
                {
                    if (stIn != null)
                    {
                        stIn.Close();
                        stIn.Dispose();
                        stIn = null;
                    }
                    if (stOut != null)
                    {
                        stOut.Close();
                        stOut.Dispose();
                        stOut = null;
                    }
                }
                catch (Exception exMsg)
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + exMsg.Message);
                }
            }

            try
            {
                // Copy tmp file to initial file
                if (bRetVal)
                {
                    // The original is overwritten in place and the tmp file is then removed. When
                    // an earlier step failed, the tmp file is left on disk and is truncated by the
                    // next call, since its writer opens with append false.
                    File.Copy(tmpFullFileName, Config_VMI.ReorderFullFileName, true);
                    File.Delete(tmpFullFileName);
                }
            }
            catch (Exception exMsg)
            {
                bRetVal = false;
                outErr = "Reorder Tmp File Copy and/or Delete failed - " + exMsg.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
            }

            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");

            return bRetVal;
        }
        private int WriteToFile(ReorderItemsDtl mInDtlLn, bool bModify, out string outErr, out bool bDupItem)
        {
            // Returns 0 when the tmp file was built and copied over the reorder file. It returns 1
            // otherwise, and the reorder file is then left unchanged.
            int retVal = 0;
            bDupItem = false;
            outErr = string.Empty;

            StreamWriter stOut = null;
            StreamReader stIn = null;
            // This is the same tmp path that RemoveQty0ItemsFromFile uses, so the two methods must
            // not run at the same time.
            string tmpFullFileName = Config_VMI.ReorderFullFileName + "tmp";
            strPrefix = "ReorderItems.WriteToFile -->";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // With no reorder file yet, tmp holds just the input line and is then copied into
                // place, so the first add creates the reorder file.
                if (!File.Exists(Config_VMI.ReorderFullFileName))
                {
                    stOut = new StreamWriter(tmpFullFileName, false);
                    stOut.WriteLine(mInDtlLn.GetLnToWriteToFile());
                }
                else
                {
                    // Read input file
                    stIn = new StreamReader(Config_VMI.ReorderFullFileName);
                    // Create and open Tmp file for write
                    stOut = new StreamWriter(tmpFullFileName, false);

                    string strLn = null;
                    bool bFound = false;
                    ReorderItemsDtl rDtlLn = null;

                    // Every existing line is carried over in its normalized form, and lines whose
                    // ItemNo differs pass through untouched.
                    while ((strLn = stIn.ReadLine()) != null)
                    {
                        rDtlLn = new ReorderItemsDtl();
                        // retVal = 0, true for success
                        if (rDtlLn.SetDtlFromFileLn(strLn) == 0)
                        {
                            // if we have a match in itemid 
                            if (rDtlLn.ItemNo == mInDtlLn.ItemNo)
                            {
                                // bFound is set on each match. If the file holds the same ItemNo
                                // twice, both lines are replaced in modify mode, or both are kept
                                // otherwise.
                                bFound = true;
                                // if we are told to modify it, write new values to file
                                if (bModify)
                                {
                                    // In modify mode the stored line is swapped for the caller's
                                    // line, so every field of the input replaces the stored
                                    // values, not just the quantity.
                                    stOut.WriteLine(mInDtlLn.GetLnToWriteToFile());
                                }
                                // if not a modify notify user
                                else
                                {
                                    // Without modify, a match is not an error. The stored line is
                                    // kept, retVal stays 0, and the caller learns of the clash
                                    // only through bDupItem.
                                    bDupItem = true;
                                    stOut.WriteLine(rDtlLn.GetLnToWriteToFile());
                                }
                            }
                            else
                            {
                                stOut.WriteLine(rDtlLn.GetLnToWriteToFile());
                            }
                        }
                        else
                        {
                            // A bad line is dropped from tmp and the loop continues. Because
                            // retVal becomes 1, tmp is never copied back, so neither the input nor
                            // any other change is saved.
                            retVal = 1;
                            outErr = "Record format error.";
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
                        }
                    }
                    // A new item goes to the end of the file, not into ItemNo order. For example,
                    // with items A and B stored, adding C writes A, B, C. Adding B again without
                    // modify writes A, B, C unchanged and sets bDupItem.
                    if (!bFound)
                    {
                        stOut.WriteLine(mInDtlLn.GetLnToWriteToFile());
                    }
                    stOut.Flush();
                }
            }
            catch (Exception exMsg)
            {
                // Any I/O failure skips the copy below because retVal is no longer 0.
                retVal = 1;
                outErr = "Write to Reorder File failed - " + exMsg.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
            }
            finally
            {
                try
                {
                    // Both streams are closed before the copy, because the original is still held
                    // open by stIn until then.
                    if(stIn != null)
                    {
                        stIn.Close();
                        stIn.Dispose();
                        stIn = null;
                    }
                    if (stOut != null)
                    {
                        stOut.Close();
                        stOut.Dispose();
                        stOut = null;
                    }
                }
                catch (Exception exMsg)
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + exMsg.Message);
                }
            }
            try
            {
                // Copy tmp file to initial file
                if (retVal == 0)
                {
                    // The copy runs only after a clean pass, so a partly written tmp file never
                    // replaces the reorder file.
                    File.Copy(tmpFullFileName, Config_VMI.ReorderFullFileName, true);
                    File.Delete(tmpFullFileName);
                }
            }
            catch (Exception exMsg)
            {
                outErr = "Reorder Tmp File Copy and/or Delete failed - " + exMsg.ToString();
                retVal = 1;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + outErr);
            }

            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");

            return retVal;
        }
        public int PersistReorderFile(out string ErrMsg)
        {
            // Copies the current reorder file to the persisted location. It returns 1 when there
            // is no reorder file or the persisted folder check fails.
            int retVal = 0;
            ErrMsg = string.Empty;
            DataDir ddFld = null;

            strPrefix = "ReorderItems.PersistReorderFile --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                if (!File.Exists(Config_VMI.ReorderFullFileName))
                {
                    retVal = 1;
                    ErrMsg = "Backup not created.  " + Config_VMI.ReorderFullFileName + "does not exist.";
                }
                else
                {
                    ddFld = new DataDir();
                    // PersistedExists supplies ErrMsg when it reports the folder as unavailable.
                    if (!ddFld.PersistedExists(out ErrMsg))
                    {
                        retVal = 1;
                    }
                    else
                    {
                        // Overwrite is true, so each call replaces the previous persisted copy
                        // instead of adding another one.
                        File.Copy(Config_VMI.ReorderFullFileName, Config_VMI.PersistedReorderFullFileName, true);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = 1;
                ErrMsg = ex.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + ErrMsg);
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            return retVal;
        }
        private void DeletePersistedFile()
        {
            // Deletes the persisted copy. Any exception is logged and swallowed, so the caller
            // gets no sign of success or failure.
            strPrefix = "ReorderItems.DeletePersistedFile --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Enter");
                File.Delete(Config_VMI.PersistedReorderFullFileName);
            }
            catch (Exception ex)
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + ex.Message);
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
        }

        /// <summary>
        /// Check to see if the file to be uploaded exists
        /// 
        /// </summary>
        /// <returns>Bool, True = yes, False = No</returns>
        public bool UploadFileExists()
        {
            // Only presence is checked, so an empty reorder file still gives true.
            bool bRetVal = false;
            strPrefix = "ReorderItems.UploadFileExists --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Enter");

                if (File.Exists(Config_VMI.ReorderFullFileName))
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Upload File Found");
                    // A true result does not mean there is anything to send. Upload still purges
                    // zero-quantity lines and may find none left.
                    bRetVal = true;
                }
            }
            catch (Exception)
            {
                bRetVal = false;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Upload File not found");
            }
            
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            
            return bRetVal;
        }
        /// <summary>
        /// Returns Arraylist of reorder items, returns null on failure
        /// Adds the entries in the reordered file to our collection, sort is in item id order
        /// </summary>
        /// <returns>Returns null on failure</returns>
        public ArrayList GetAll(out string ErrMsg)
        {
            // ErrMsg collects only the last problem seen; earlier parse errors are overwritten.
            ErrMsg = string.Empty;
            int retVal = 0;
            // The result stays null only when the file is absent or an exception happens before
            // the list is made. An exception while reading returns the items read so far,
            // unsorted.
            ArrayList listRetVal = null;
            StreamReader mySr = null;
            strPrefix = "ReorderItems.UploadFileExists --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // if there is no data in the reorder file, don't report
                if (File.Exists(Config_VMI.ReorderFullFileName))
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Reorder File Exists");
                    // An existing but empty file gives an empty list, not null.
                    listRetVal = new ArrayList();
                    mySr = new StreamReader(Config_VMI.ReorderFullFileName);
                    string strLine = null;

                    while ((strLine = mySr.ReadLine()) != null)
                    {
                        ReorderItemsDtl mDtl = new ReorderItemsDtl();
                        // Lines that fail to parse are left out of the list, and ErrMsg is set,
                        // but the rest of the list is still returned.
                        retVal = mDtl.SetDtlFromFileLn(strLine);
                        if (retVal == 0)
                        {
                            // if the sctring is parsable and contains the expected values, then add it to the array
                            listRetVal.Add(mDtl);
                        }
                        else
                        {
                            ErrMsg = "Error retrieving item detail from file";
                        }
                    }
                    // ArrayList.Sort uses the default comparer, so the order is whatever
                    // comparison ReorderItemsDtl defines. If that comparison throws, the catch
                    // returns the unsorted list along with the message.
                    listRetVal.Sort();
                }
            }
            catch (Exception exMsg)
            {
                ErrMsg = exMsg.Message;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + ErrMsg);
            }
            finally
            {
                try 
                {
                    if (mySr != null)
                    {
                        mySr.Close();
                        mySr.Dispose();
                    }
                    mySr = null;
                }
                catch (Exception exMsg)
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + exMsg.Message);
                }
            }

            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            
            return listRetVal;
        }
        /// <summary>
        /// If the upload file exists, then upload it, if the upload was a success, then create a backup file and delete old backup files.
        /// </summary>
        /// <param name="ErrMsg"></param>
        /// <param name="UserMsg"></param>
        /// <param name="NumOfItemsSent"></param>
        /// <returns></returns>
        public int Upload(out string ErrMsg, out string UserMsg, out int NumOfItemsSent)
        {
            // Returns 0 only when the upload, the backup rotation and the pruning of old backups
            // all succeed. NumOfItemsSent stays at the counted value when only the backup steps
            // fail.
            int retVal = 0;
            NumOfItemsSent = 0;
            ErrMsg = string.Empty;
            UserMsg = string.Empty;

            strPrefix = "ReorderItems.UploadFileExists --> ";

            try
            {
                // The first step is the zero-quantity purge. It fails when there is no reorder
                // file, so a missing file ends up in the purge-failure branch below.
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // remove the ones with a qty of 0
                if (RemoveQty0ItemsFromFile(out ErrMsg))
                {
                    // check for items to report
                    NumOfItemsSent = GetNumOfItems();
                    // GetNumOfItems runs the purge a second time and counts raw lines, blank ones
                    // included. A count of 0 means no line survived the purge.
                    if (NumOfItemsSent > 0)
                    {
                        // The file is sent only when at least one line remains. Its result comes
                        // from CheckResponse, so 0 means the server answered with a result of
                        // "ok".
                        retVal = UploadFile(out ErrMsg);
                        if (retVal == 0)
                        {
                            // Create backup file if upload was successfull
                            retVal = CreateBackupFile(out ErrMsg);
                            // The backup rotation deletes the live reorder file. A later Upload
                            // therefore finds no file until new items are added.
                            if (retVal == 0)
                            {
                                // Pruning runs only after the rotation succeeds. It relies on the
                                // reorder file already being gone, because it deletes every file
                                // with the reorder prefix that is not a numbered backup.
                                retVal = DeleteOldBackups(out ErrMsg);
                            }
                        }
                        else
                        {
                            // When the upload fails, nothing is rotated or deleted, so the same
                            // reorder file is still there for a retry.
                            NumOfItemsSent = 0;
                            UserMsg = "File Upload Failed!  Please contact System Support if problem exists.";
                        }
                    }
                    else
                    {
                        retVal = 1;
                        ErrMsg = "There are no items with a quantity greater than zero to be sent.  Recheck item list.";
                        UserMsg = ErrMsg;
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + ErrMsg);
                    }
                }
                else
                {
                    // The purge failed, for example because there is no file or a line could not
                    // be parsed, and its message is shown to the user as it is.
                    retVal = 1;
                    UserMsg = ErrMsg;
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + ErrMsg);
                }

            }
            catch (Exception exMsg)
            {
                retVal = 1;
                ErrMsg = exMsg.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + ErrMsg);
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            return retVal;
        }

        /// <summary>
        /// This method will create a backup file
        /// Copy the most recent information to the latest backup
        /// Update all backups
        /// </summary>
        /// <param name="strRetMsg">Out param return error reason, if any</param>
        /// <returns>0 or 1 for sucess or fail respectivly</returns>
        private int CreateBackupFile(out string strRetMsg)
        {
            // Returns 0 when the rotation ran, and also when the data folder was not found. Only
            // an exception gives 1.
            strRetMsg = string.Empty;
            int retVal = 0;
            DirectoryInfo di = null;
            DirectoryInfo[] diA = null;
            FileInfo[] fiA = null;
            string dataDirectory = null;
            ArrayList FileInfoA = null;

            strPrefix = "ReorderItems.CreateBackupFile --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Enter");

                FileInfoA = new ArrayList();
                di = new DirectoryInfo(Config_VMI.BasePath);
                diA = di.GetDirectories();
                // The search is made under BasePath for DataDirName, and exactly one match is
                // needed before anything is rotated.
                diA = di.GetDirectories(Config_VMI.DataDirName);

                // if the data directory wasn't created, then an error like directory not found will be logged
                if (diA.Length == 1)
                {
                    // Destination paths are built from this folder with a "\\" separator.
                    dataDirectory = diA[0].FullName;
                    fiA = diA[0].GetFiles();

                    // Get a list of valid files
                    for (int x = 0; x < fiA.Length; x++)
                    {
                        // Names are matched by their opening characters with a case-sensitive
                        // Equals. The collected list therefore holds the reorder file, its
                        // numbered backups and any other name starting the same way, such as a
                        // leftover tmp file.
                        if (fiA[x].Name.Length >= Config_VMI.ReorderFileName.Length)
                        {
                            string sFilePref = fiA[x].Name.Substring(0, Config_VMI.ReorderFileName.Length);
                            if (sFilePref.Equals(Config_VMI.ReorderFileName))
                            {
                                FileInfoA.Add(fiA[x]);
                            }
                        }
                    }

                    // Backup all reorder files
                    StringBuilder fullDestFile = new StringBuilder();
                    bool bFoundPrevBkup = false;

                    // for numofbckupfiles = 5
                    // i = 4, 3, 2, 1, 0
                    for (int i = FileInfoA.Count - 1; i >= 0; i--)
                    {
                        FileInfo sourceFile = null;
                        string strPrevBkupFile = null;

                        // if we are at the last item, ie at "0", then the file has no suffix
                        // do 
                        // 4 filename+(+5)

                        if (i != 0)
                        {
                            // this is the previous file we are looking for
                            // 3 filename+(+4)
                            strPrevBkupFile = Config_VMI.ReorderFileName + _BkupPrefix + i + _BkupSuffix;
                        }
                        else
                        {
                            // Index 0 stands for the live reorder file itself, which becomes
                            // backup "(+1)".
                            strPrevBkupFile = Config_VMI.ReorderFileName;
                        }
                        
                        // The search is by name, not by list position, so the order in which
                        // GetFiles returns the files does not matter.
                        bFoundPrevBkup = false;

                        // find the item
                        for (int j = 0; j < FileInfoA.Count && !bFoundPrevBkup; j++)
                        {
                            FileInfo tmpFile = (FileInfo)FileInfoA[j];
                            if (tmpFile.Name.Equals(strPrevBkupFile))
                            {
                                bFoundPrevBkup = true;
                                sourceFile = (FileInfo)FileInfoA[j];
                            }
                        }

                        // if found, then move the found item to current item.
                        if (bFoundPrevBkup)
                        {
                            // The destination number is one above the source number, so every file
                            // moves up one slot.
                            int x = i + 1;
                            fullDestFile.Length = 0;
                            fullDestFile.Append(dataDirectory).Append("\\").Append(Config_VMI.ReorderFileName);
                            fullDestFile.Append(_BkupPrefix).Append(x).Append(_BkupSuffix);
                            // Overwrite is true because the destination usually exists and was
                            // copied one slot higher on the previous pass.
                            sourceFile.CopyTo(fullDestFile.ToString(), true);
                        }
                        else
                        {
                            // This happens when Count is larger than the numbered chain, for
                            // example when a tmp file also matched the prefix. That index is
                            // skipped and the shift goes on.
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + "Current File not found");
                        }
                    }
                    // The live file is deleted only after the loop. If the loop throws, the file
                    // survives and the catch returns 1.
                    File.Delete(Config_VMI.ReorderFullFileName);
                }
                else
                {
                    // retVal stays 0 here, even though no backup was made and the reorder file was
                    // not deleted.
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + "Data Directory not found");
                }
            }
            catch (Exception exMsg)
            {
                strRetMsg = exMsg.Message;
                retVal = 1;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + exMsg.Message);
            }

            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Exit");

            return retVal;
        }
        /// <summary>
        /// Deletes files one past the amount the we want to keep.  This files will be used to send 
        /// data to the server if it was not able to connect at first and needs another chance on 
        /// the next shutdown.
        /// </summary>
        /// <param name="ErrMsg">To be returned to user</param>
        /// <returns>0 for Good, 1 for Bad</returns>
        private int DeleteOldBackups(out string ErrMsg)
        {
            // Keeps only the names "(+1)" up to "(+NumOfBckupFiles)" after the reorder file name.
            // Any other file that shares the prefix is deleted.
            ErrMsg = string.Empty;
            int retVal = 0;

            strPrefix = "ReorderItems.DeleteOldBackups --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // Create list of names to keep
                ArrayList NamesToKeepA = new ArrayList();
                // With NumOfBckupFiles = 3, the names kept are the reorder file name followed by
                // "(+1)", "(+2)" and "(+3)". A value of 0 or less keeps none, so every matching
                // file is deleted.
                for (int i = 0; i < Config_VMI.NumOfBckupFiles; i++)
                {
                    string sTmpName = null;
                    int x = i + 1;
                    sTmpName = Config_VMI.ReorderFileName + _BkupPrefix + x + _BkupSuffix;
                    NamesToKeepA.Add(sTmpName);
                }

                // Get a list of files in dir
                ArrayList DirFileListA = new ArrayList();
                DirectoryInfo di = new DirectoryInfo(Config_VMI.BasePath);
                DirectoryInfo[] diA = di.GetDirectories();
                diA = di.GetDirectories(Config_VMI.DataDirName);

                // Returning inside the try skips the "Exit" log line at the end of the method.
                if (diA.Length != 1)
                {
                    ErrMsg = "Directory not found.";
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + ErrMsg);
                    retVal = 1;
                    return retVal;
                }

                FileInfo[] FileInfoA = diA[0].GetFiles();

                for (int x = 0; x < FileInfoA.Length; x++)
                {
                    // Files are selected by the same case-sensitive prefix test as in
                    // CreateBackupFile, so both methods see the same set of files.
                    if (FileInfoA[x].Name.Length >= Config_VMI.ReorderFileName.Length)
                    {
                        string sFilePref = FileInfoA[x].Name.Substring(0, Config_VMI.ReorderFileName.Length);
                        if (sFilePref.Equals(Config_VMI.ReorderFileName))
                        {
                            DirFileListA.Add(FileInfoA[x].Name);
                        }
                    }
                }

                // if FileName is not in NamesToKeepA, then delete it
                for (int x = 0; x < DirFileListA.Count; x++)
                {
                    string strFileName = (string)DirFileListA[x];
                    bool bItemFound = false;
                    // A name is kept only if it equals one of the kept names exactly. The
                    // un-numbered reorder file is not in that list, so it would also be deleted if
                    // it were still present.
                    for (int i = 0; i < NamesToKeepA.Count; i++)
                    {
                        if (strFileName.Equals((string)NamesToKeepA[i]))
                        {
                            bItemFound = true;
                        }
                    }
                    if (!bItemFound)
                    {
                        // This path comes from DataDirPath, while the listing came from BasePath
                        // plus DataDirName. The two settings must name the same folder.
                        File.Delete(Config_VMI.DataDirPath + "\\" + strFileName);
                    }
                }
            }
            catch (Exception exMsg)
            {
                retVal = 1;
                ErrMsg = "Error: " + exMsg.Message;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + exMsg.Message);
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");    
            return retVal;
        }
        /// <summary>
        /// Requests the configured check address to see if the internet can be reached
        /// </summary>
        /// <returns>true for success connection, false for failed connection</returns>
        public bool InternetConnAvailable()
        {
            // Returns true only for an HTTP 200 answer from Config_VMI.DnsCheck. Every exception,
            // including a bad port number or a null setting, gives false.
            string sProxyName = string.Empty;
            string sProxyPort = string.Empty;
            int iProxyPort = 0;
            string sUserName = string.Empty;
            string sPassword = string.Empty;

            strPrefix = "ReorderItems.InternetConnAvailable --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");
                bool bRetVal = false;

                HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(Config_VMI.DnsCheck);

                // The flag must equal "Y" exactly, with the same case. A null setting throws here,
                // and the catch below turns that into false.
                if (Config_VMI.ProxyNeeded.Equals("Y"))
                {
                    sProxyName = Config_VMI.ProxyServerName;
                    sProxyPort = Config_VMI.ProxyServerPort;
                    // int.Parse throws on a port setting that is not numeric, which also ends in
                    // false.
                    iProxyPort = int.Parse(sProxyPort);

                    WebReq.Proxy = new WebProxy(sProxyName, iProxyPort);
                    if (Config_VMI.ProxyAuthenticationRequired.Equals("Y"))
                    {
                        sUserName = Config_VMI.ProxyUserName;
                        sPassword = Config_VMI.ProxyPassword;
                        WebReq.Proxy.Credentials = new NetworkCredential(sUserName, sPassword);
                        // The same user name and password go both to the proxy and to the target
                        // request.
                        WebReq.Credentials = new NetworkCredential(sUserName, sPassword);
                    }
                    else
                    {
                        WebReq.Proxy.Credentials = CredentialCache.DefaultCredentials;
                        WebReq.Credentials = CredentialCache.DefaultCredentials;
                    }
                    // Redirects stay on only when the setting is exactly "Y" here. UploadFile
                    // turns them off only when the setting is "N", so any other value behaves
                    // differently in the two methods.
                    if (!Config_VMI.ProxyAllowRedirect.Equals("Y"))
                    {
                        WebReq.AllowAutoRedirect = false;
                    }
                }
                else
                {
                    WebReq.Credentials = CredentialCache.DefaultCredentials;
                }

                // GetResponse throws a WebException for error statuses, which is handled by the
                // catch below. The else branch therefore sees only other non-200 answers, such as
                // a redirect status when auto-redirect is off.
                HttpWebResponse WebResp = (HttpWebResponse)WebReq.GetResponse();
                if (HttpStatusCode.OK == WebResp.StatusCode)
                {
                    WebResp.Close();
                    bRetVal = true;
                }
                else
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', (strPrefix + "Response Code: "+ WebResp.StatusCode + " : " + WebResp.StatusDescription)); 
                    WebResp.Close();
                }

                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
                return bRetVal;
            }
            catch (WebException webEx)
            {
                // Timeouts, name resolution failures and HTTP error statuses all arrive here and
                // report that no connection is available.
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + webEx.Message);
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
                return false;
            }
            catch (Exception ex)
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + ex.Message);
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
                return false;
            }
        }

        /*******************************************************************/
        /*          Uploading Reorder File                                 */
        /*******************************************************************/

        private int UploadFile(out string strRetMsg)
        {
            // Returns 0 only when CheckResponse finds a result of "ok" in the server reply. Every
            // exception gives 1 with strRetMsg set.
            int retVal = 0;
            strRetMsg = string.Empty;

            strPrefix = "ReorderItems.UploadFile --> ";

            // This is the form field name for the uploaded file in the multipart body.
            string FileFormName = "file";
            string ContentType = @"application/octet-stream";

            string sProxyName = string.Empty;
            string sProxyPort = string.Empty;
            int iProxyPort = 0;
            string sUserName = string.Empty;
            string sPassword = string.Empty;

            NameValueCollection nvc = null;
            HttpWebRequest webReq = null;
            FileStream fileStream = null;
            Stream requestStream = null;

            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");

                // These two pairs become the query string and are not sent in the body.
                // NameValueCollection keeps insertion order, so param comes before file.
                nvc = new NameValueCollection();
                nvc["param"] = Config_VMI.UploadParam;
                nvc["file"] = Config_VMI.ReorderFileName;

                // used for parameter subbing
                string qs = "?";
                if (nvc != null)
                {
                    foreach (string key in nvc.Keys)
                    {
                        // With UploadParam "p" and file name "f", qs becomes "?param=p&file=f&",
                        // trailing "&" included.
                        qs += key + "=" + nvc.Get(key) + "&";
                    }
                }

                {
                    Uri posturl = new Uri(Config_VMI.UploadURL + qs);

                    // The boundary comes from the current tick count in hex, so the text that
                    // separates the parts changes with each upload.
                    string boundary = "----------" + DateTime.Now.Ticks.ToString("x");

                    webReq = (HttpWebRequest)WebRequest.Create(posturl);

                    webReq.ContentType = "multipart/form-data; boundary=" + boundary;
                    webReq.Method = "POST";
                    // KeepAlive is turned off so the connection is not held open after this single
                    // POST.
                    webReq.KeepAlive = false;

                    // The proxy and credential setup is the same as in InternetConnAvailable,
                    // apart from the redirect test.
                    if (Config_VMI.ProxyNeeded.Equals("Y"))
                    {
                        sProxyName = Config_VMI.ProxyServerName;
                        sProxyPort = Config_VMI.ProxyServerPort;
                        iProxyPort = int.Parse(sProxyPort);

                        webReq.Proxy = new WebProxy(sProxyName, iProxyPort);
                        if (Config_VMI.ProxyAuthenticationRequired.Equals("Y"))
                        {
                            sUserName = Config_VMI.ProxyUserName;
                            sPassword = Config_VMI.ProxyPassword;
                            webReq.Proxy.Credentials = new NetworkCredential(sUserName, sPassword);
                            webReq.Credentials = new NetworkCredential(sUserName, sPassword);
                        }
                        else
                        {
                            webReq.Proxy.Credentials = CredentialCache.DefaultCredentials;
                            webReq.Credentials = CredentialCache.DefaultCredentials;
                        }
                        if (Config_VMI.ProxyAllowRedirect.Equals("N"))
                        {
                            webReq.AllowAutoRedirect = false;
                        }
                    }
                    else
                    {
                        webReq.Credentials = CredentialCache.DefaultCredentials;
                    }

                    {
                        // build up a header
                        StringBuilder sb = new StringBuilder();
                        // The part header is "--boundary", CRLF, the Content-Disposition line
                        // naming the field and the file, CRLF, the Content-Type line, then an
                        // empty line before the file bytes.
                        sb.Append("--");
                        sb.Append(boundary);
                        sb.Append("\r\n");

                        sb.Append("Content-Disposition: form-data; name=\"");
                        sb.Append(FileFormName);
                        sb.Append("\"; filename=\"");
                        sb.Append(Config_VMI.ReorderFileName);
                        sb.Append("\"");
                        sb.Append("\r\n");

                        sb.Append("Content-Type: ");
                        sb.Append(ContentType);
                        sb.Append("\r\n"); sb.Append("\r\n");

                        // The header is encoded as UTF-8, so a file name with non-ASCII characters
                        // adds more bytes than characters. Those bytes are still counted
                        // correctly, because the length is taken from the encoded arrays.
                        byte[] formHeaderBytes = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

                        // The footer closes the multipart body with the boundary followed by "--".
                        byte[] footerBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                        // The file is opened for read only, after the purge. The bytes sent are
                        // exactly what is on disk now, and ContentLength must equal header, file
                        // and footer lengths combined, or the request stream rejects the writes.
                        fileStream = new FileStream(Config_VMI.ReorderFullFileName, FileMode.Open, FileAccess.Read);

                        // the length of the form header + the length of the file + the length of the footer
                        long dataLength = formHeaderBytes.Length + fileStream.Length + footerBytes.Length;

                        // finally, we need to set our page request to a length of the data we are going to send.
                        webReq.ContentLength = dataLength;

                        // now we can write the data from our file and send it
                        requestStream = webReq.GetRequestStream();

                        // firt write the formheader
                        requestStream.Write(formHeaderBytes, 0, formHeaderBytes.Length);

                        // write out our file
                        byte[] buffer = new Byte[Math.Min(4096, (int)fileStream.Length)];
                        // The buffer holds at most 4096 bytes. For an empty file its length is 0,
                        // Read returns 0 at once, and only the header and footer are sent.
                        int bytesRead = 0;
                        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            requestStream.Write(buffer, 0, bytesRead);
                        }

                        // write out the footer
                        requestStream.Write(footerBytes, 0, footerBytes.Length);
                        // The request stream must be closed before the response is read in
                        // CheckResponse.
                        requestStream.Close();

                        // CheckResponse catches its own exceptions, so a WebException reaching the
                        // catch below comes from opening or writing the request stream.
                        retVal = CheckResponse(webReq, out strRetMsg);
                    }
                }
            }
            catch (WebException webEx)
            {
                // A protocol error carries an HTTP response, so its status code and description
                // are added to the message.
                if (webEx.Status == WebExceptionStatus.ProtocolError)
                {
                    retVal = 1;
                    strRetMsg += "Status Code: " + ((HttpWebResponse)webEx.Response).StatusCode;
                    strRetMsg += " Status Description: " + ((HttpWebResponse)webEx.Response).StatusDescription;
                    strRetMsg += " Error Message: " + webEx.Message;
                }
                else
                {
                    retVal = 1;
                    strRetMsg = "Error: " + webEx.Message;
                }
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + strRetMsg);
            }
            catch (Exception ex)
            {
                retVal = 1;
                strRetMsg = "Error: " + ex.Message;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strRetMsg);
            }
            finally
            {
                 // null out the nvc
                nvc = null;

                // null out other objects
                webReq = null;

                // closing the file and stream objects if they were opened
                try
                {
                    // Both streams are closed here even after a failure. The request stream may
                    // already be closed, and any error while closing is ignored.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream = null;
                    }
                    if (requestStream != null)
                    {
                        requestStream.Close();
                        requestStream = null;
                    }
                }
                catch (Exception)
                {

                }
            }
            
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            
            return retVal;
        } // UploadFile()

        private int CheckResponse(HttpWebRequest mWebReq, out string strErrMsg)
        {
            strErrMsg = string.Empty;
            // The method starts out as failed and turns to 0 only when it sees the text "ok" under
            // an element named "result". Once 0, it never goes back to 1.
            int retVal = 1;
            WebResponse webResp = null;
            XmlTextReader xmlTextReader = null;
            StreamReader sr = null;

            strPrefix = "ReorderItems.CheckResponse --> ";

            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Enter");

                // An error status makes GetResponse throw. The catch then returns 1 with the
                // message, and UploadFile sees it only as a failed result.
                webResp = mWebReq.GetResponse();

                if (mWebReq.HaveResponse == true)
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Has Response");
                    sr = new StreamReader(webResp.GetResponseStream());
                    xmlTextReader = new XmlTextReader(sr);
                    // With no resolver, external DTDs and entities are not fetched while the reply
                    // is parsed.
                    xmlTextReader.XmlResolver = null;
                    string node = string.Empty;

                    // node keeps the name of the most recent start element and is not cleared at
                    // end tags. For example, "<response><result>ok</result></response>" gives 0,
                    // while "<result>OK</result>" gives 1.
                    while (xmlTextReader.Read())
                    {
                        if (xmlTextReader.NodeType == XmlNodeType.Element)
                        {
                            node = xmlTextReader.Name;
                        }
                        if (xmlTextReader.NodeType == XmlNodeType.Text)
                        {
                            switch (node)
                            {
                                case "result":
                                    if (xmlTextReader.Value == "ok")
                                    {
                                        retVal = 0;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    strErrMsg = "No response received.";
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + strErrMsg);
                }
            }
            catch (Exception ex)
            {
                strErrMsg = "Error: " + ex.Message;
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + strErrMsg);
            }
            finally
            {
                // The XML reader, the response and the stream reader are all closed here, whether
                // parsing succeeded or failed.
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                    xmlTextReader = null;
                }
                if (webResp != null)
                {
                    webResp.Close();
                    webResp = null;
                }
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + "Exit");
            return retVal;
        } // CheckResponse()

        #region ScanPersistency

        /// <summary>
        /// This method will append the new scans to the reorder file for persistency reasons.
        /// </summary>
        /// <returns></returns>
        public bool SaveScans(List<ReorderItemsDtl> mListOfNewScans, out string MsgDtl)
        {
            // Appends the given scans to the reorder file. Returns false when the list is empty,
            // when the data directory check fails, or when writing or closing fails.
            bool retVal = true;
            MsgDtl = string.Empty;
            StreamWriter outFile = null;
            ReorderItemsDtl mDtlLn = null;
            string strLogItemDetail = string.Empty;

            strPrefix = "ReorderItems.SaveScans --> ";
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Enter");
                // Returning here inside the try skips the "Exit" log line, though the finally
                // still runs.
                if (mListOfNewScans == null || mListOfNewScans.Count == 0)
                {
                    MsgDtl = "No scans passed to PersistScanData";
                    return false;
                }

                // check for any items scanned multiple times, sum their quantities
                for (int i = 0; i < mListOfNewScans.Count; i++)
                {
                    // Duplicate ItemNo entries are merged into the first one, and the caller's
                    // list and that first object are changed in place. For example, [A:2, B:1,
                    // A:3] becomes [A:5, B:1].
                    int totalQty = mListOfNewScans[i].Qty;
                    bool bMultipleOccur = false;
                    for (int j = i + 1; j < mListOfNewScans.Count; j++)
                    {
                        if(mListOfNewScans[i].ItemNo.Equals(mListOfNewScans[j].ItemNo))
                        {
                            bMultipleOccur = true;
                            totalQty += mListOfNewScans[j].Qty;
                            // remove from the list
                            mListOfNewScans.RemoveAt(j);
                            // RemoveAt shifts later entries down one place, so j is stepped back
                            // to check the entry that moved into slot j.
                            j--;
                        }
                    }
                    // The quantity is written back only when a duplicate was found, so single
                    // entries keep their objects untouched.
                    if (bMultipleOccur)
                    {
                        mListOfNewScans[i].Qty = totalQty;
                    }
                }
                // before filewrite, confirm the directory has been created
                DataDir ddFld = null;
                ddFld = new DataDir();
                if (!ddFld.Exists(out MsgDtl))
                {
                    retVal = false;
                }
                else
                {
                    // Append mode creates the file if needed and adds lines after the existing
                    // ones. It does not merge with stored lines, so an item already in the file
                    // can appear twice.
                    outFile = new StreamWriter(Config_VMI.ReorderFullFileName, true);

                    for (int x = 0; x < mListOfNewScans.Count; x++)
                    {
                        mDtlLn = mListOfNewScans[x];
                        outFile.WriteLine(mDtlLn.GetLnToWriteToFile());
                        // One log line is written for each saved item, giving its ItemNo and
                        // quantity.
                        strLogItemDetail = "Scan written to file ->  ItemId: " + mDtlLn.ItemNo.ToString() + "  Qty: " + mDtlLn.Qty.ToString();
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogItemDetail);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                MsgDtl = "Persist Scan Data Error.  " + ex.ToString();
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + MsgDtl);
            }
            finally
            {
                try
                {
                    if (outFile != null)
                    {
                        outFile.Close();
                        outFile.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Lines still buffered are written on close, so a failure here means the
                    // scans were not saved.
                    retVal = false;
                    // Replaces any earlier message, so the caller sees the close failure.
                    MsgDtl = "Persist Scan Data Error.  " + ex.ToString();
                }
            }
            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + "Exit");
            return retVal;
        }

        #endregion ScanPersistency



        #endregion Public_Methods_Props

    }
}
