/*
 * Talks to a barcode scanner over a serial port: it probes ports to find one with a scanner
 * attached, then uploads the stored scans, decodes them into ReorderItemsDtl lines, saves them
 * through ReorderItems and clears them from the device. Each exchange follows the same pattern:
 * WakeUp toggles DTR, SendCommand writes a fixed frame, the code sleeps, then it reads whatever
 * bytes are waiting and checks the leading reply bytes. FindAttachedScanner and GetScans each call
 * Clear first, open the port, wake and interrogate the scanner, do their work, power the scanner
 * down, and close the port in a finally block. Errors collect in the shared _ErrMsgDtl builder and
 * are copied to the caller's out string at the end, while the optional Config_VMI.LogFile receives
 * debug ('D') and error ('E') lines. The port, scan list and counters are instance fields, so an
 * FOB object holds one exchange's state at a time, and each public call resets it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

using InventoryScan_Common;

namespace InventoryScan_CALTANOR
{
    /// <summary>
    /// Holds the open serial port and the results of one exchange. Clear resets these fields at the
    /// start of each public call, and GetScans reads them back when it reports.
    /// </summary>
    class FOB
    {
        // constants
        private const byte RESP_OK = 6;
        /// <summary>
        /// Every reply check in Interrogate, UploadScans and ClearScans requires the first reply
        /// byte to equal RESP_OK and the second to equal RESP_STX.
        /// </summary>
        private const  byte RESP_STX = 2;
        /// <summary>
        /// Fixed command frames that SendCommand writes unchanged; each caller passes the whole
        /// array length as the count.
        /// </summary>
        private readonly byte[] _aInterrogateCmd = { 1, 2, 0, 159, 222 };
        private readonly byte[] _aClearScansCmd = { 2, 2, 0, 159, 46 };
        private readonly byte[] _aSetDefaultsCmd = { 04, 02, 01, 01, 00, 215, 123 };
        private readonly byte[] _aPowerDownCmd = { 5, 2, 0, 94, 159 };
        private readonly byte[] _aUploadScansCmd = { 7, 2, 0, 158, 62 };
        private readonly byte[] _aGetParametersCmd = { 8, 2, 1, 0, 0, 0, 0 };
        private readonly byte[] _aSetTimeCmd = { 9, 2, 0, 93, 175 };
        private readonly byte[] _aGetTimeCmd = { 10, 2, 0, 93, 175 };

        /// <summary>
        /// PowerDown accepts the scanner's reply only when it is exactly these five bytes, in this
        /// order.
        /// </summary>
        private readonly byte[] _aPowerDownCmdResult = { 6, 2, 0, 94, 111 };

        /// <summary>
        /// Separator placed between entries in _ErrMsgDtl; the AppendLine calls use the platform
        /// newline instead.
        /// </summary>
        private string _strNewLine = "\r\n";
        /// <summary>
        /// Replaced by each OpenPort call and closed and disposed by ClosePort; every command
        /// helper assumes it has already been opened.
        /// </summary>
        private SerialPort _serialPort;

        /// <summary>
        /// Filled by DecipherScans and read by SaveAndClearScans and SaveScanData; it stays null
        /// until an upload reply is decoded.
        /// </summary>
        private List<ReorderItemsDtl> _ListOfNewScans;
        /// <summary>
        /// Counts barcodes rejected while decoding; GetScans returns it through its NumOfBadScans
        /// out parameter.
        /// </summary>
        private int _NumOfBadScans;
        /// <summary>
        /// Collects detailed error text from every helper during one public call and is never
        /// cleared within that call, so messages from several steps appear in the order they
        /// happened.
        /// </summary>
        private System.Text.StringBuilder _ErrMsgDtl;

        /// <summary>
        /// Starts with the same empty state that each public call resets to.
        /// </summary>
        public FOB()
        {
            Clear();
        }

        /// <summary>
        /// Called by the constructor and at the start of FindAttachedScanner and GetScans, so each
        /// run reports only its own errors, scans and bad-scan count.
        /// </summary>
        private void Clear()
        {
            try
            {
                this._ListOfNewScans = null;
                this._NumOfBadScans = 0;
                this._ErrMsgDtl = new System.Text.StringBuilder();                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tries ports in the order GetPortNames returns them and stops at the first one where
        /// IsScannerAttached succeeds, returning that port's name. With no ports, or none
        /// answering, it returns false with PortNm empty. ErrMsgDtl carries errors from every port
        /// tried, because each failed probe appends to the shared builder.
        /// </summary>
        public bool FindAttachedScanner(out string PortNm, out string ErrMsgDtl)
        {
            bool blnRtn = false;
            PortNm = string.Empty;

            this.Clear();

            string[] aPortNames = null;

            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Finding Attached Scanner");

                // get the list of serial ports
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Looking for Serial Port Names");
                aPortNames = SerialPort.GetPortNames();

                if (aPortNames != null)
                {
                    // loop through the serial ports
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Looping through serial ports");
                    // The !blnRtn test ends the loop as soon as a scanner is found, so later ports
                    // are never opened.
                    for (int i = 0; i < aPortNames.Length && !blnRtn; i++)
                    {
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Is scanner attached to Serial Port " + aPortNames[i]);
                        //is the scanner attached to this serial port
                        if (IsScannerAttached(aPortNames[i]))
                        {
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scanner is attached to Serial Port " + aPortNames[i]);
                            blnRtn = true;
                            PortNm = aPortNames[i];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                // Only an exception from enumerating or looping lands here; errors from individual
                // probes were already appended by the helpers.
                _ErrMsgDtl.Append(ex.Message);
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ex.Message);
            }

            ErrMsgDtl = this._ErrMsgDtl.ToString();
            return blnRtn;
        }

        /// <summary>
        /// Counts a port as having a scanner only when it opens, wakes, and answers the interrogate
        /// frame with RESP_OK then RESP_STX. The scanner is then powered down, and the port is
        /// closed on every path through the finally block. A null or blank name returns false
        /// before anything is opened.
        /// </summary>
        private bool IsScannerAttached(string PortNm)
        {
            bool blnRtn = false;

            if (PortNm == null) return false;
            if (PortNm.Trim().Length == 0) return false;

            try
            {
                try
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Opening Serial Port " + PortNm);
                    if (OpenPort(PortNm))
                    {
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Waking Up Scanner on" + PortNm);
                        if (WakeUp())
                        {
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Interrogating Scanner on" + PortNm);
                            if (Interrogate())
                            {
                                blnRtn = true;
                                // PowerDown's result is ignored; detection depends on the
                                // interrogate reply alone.
                                PowerDown();
                            }
                            else
                            {
                                blnRtn = false;
                            }
                        }
                        else
                        {
                            blnRtn = false;
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Waking Up Failed");
                        }
                    }
                    else
                    {
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Cannot Open");
                        blnRtn = false;
                    }
                }
                catch (Exception)
                {
                    blnRtn = false;
                }
            }
            finally
            {
                // ClosePort errors are swallowed so that a failure to close cannot change the
                // probe's result.
                try
                {
                    ClosePort();
                }
                catch (Exception) { }
            }

            return blnRtn;
        }

        /// <summary>
        /// Runs the whole transfer on one open port: open, wake, interrogate, upload and decode,
        /// save and clear, then power down. It returns true only when SaveAndClearScans succeeds.
        /// ErrMsgShort is the user-facing text. The detail text and bad-scan count are copied out
        /// in the finally block, so they are set even after an exception.
        /// </summary>
        public bool GetScans(string PortNm, out string ErrMsgShort, out string ErrMsgDtl, out int NumOfScansRetrieved, out int NumOfBadScans, out int NumOfScansSaved)
        {
            bool blnRtn = false;
            ErrMsgShort = string.Empty; 
            ErrMsgDtl = string.Empty;
            NumOfBadScans = 0;
            NumOfScansRetrieved = 0;
            NumOfScansSaved = 0;

            this.Clear();

            // This is the only failure that returns before the try block, so it sets ErrMsgDtl
            // directly instead of copying it from the builder, and no port is opened or closed.
            if (PortNm == null || PortNm.Trim().Length == 0)
            {
                ErrMsgShort = "Error retrieving items from scanner.  Port name for PC/Scanner connection is missing.  Please designate port name for the scanner.";
                ErrMsgDtl = "Port name for PC/Scanner connection not passed to FOB.GetScans .";
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgDtl);
                return false;
            }

            try
            {
                //open the port
                if (OpenPort(PortNm))
                {
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Port Opened " + PortNm);

                    // Interrogate pulses DTR again itself, so the scanner receives two wake pulses
                    // on this path.
                    if (WakeUp())
                    {
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scanner Awakened " + PortNm);

                        //interrogate the scanner
                        if (Interrogate())
                        {
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scanner Interrogated " + PortNm);

                            bool blnBadScansFnd = false;
                            // When the upload fails, nothing is saved or cleared, so the scans
                            // remain on the scanner for another attempt; the scanner is still
                            // powered down afterwards.
                            if (UploadScans(out blnBadScansFnd))
                            {
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scans Uploaded");

                                // Runs whenever the upload reply had a valid header and decoded
                                // to its end, even when some barcodes were rejected. UploadScans
                                // still returns true in that case.
                                blnRtn = SaveAndClearScans(out ErrMsgShort, out NumOfScansRetrieved, out NumOfScansSaved);
                                // These counts are appended after any errors raised during saving,
                                // so they always end the detail text.
                                this._ErrMsgDtl.Append("Number of scans not retrieved:").Append(this._NumOfBadScans);
                                this._ErrMsgDtl.Append(" Number of scans sucessfully retrieved:").Append(NumOfScansRetrieved);
                                this._ErrMsgDtl.Append(" Number of scans saved:").Append(NumOfScansSaved);
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scans not retrieved: " + this._NumOfBadScans);
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scans retrieved:     " + NumOfScansRetrieved);
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Scans saved:         " + NumOfScansSaved);
                            }
                            else
                            {
                                blnRtn = false;
                                ErrMsgShort = "Error retrieving scans.  No scans retrieved.";
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                            }
                            //power down
                            PowerDown();
                        }
                        else
                        {
                            blnRtn = false;
                            ErrMsgShort = "Unable to communicate with scanner.  Please check the scanner/pc connection.";
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                        }
                    }
                    else
                    {
                        blnRtn = false;
                        ErrMsgShort = "Unable to communicate with scanner.  Please check the scanner/pc connection.";
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                    }
                }
                else
                {
                    blnRtn = false;
                    ErrMsgShort = "Unable to open serial port to talk to scanner.  Please check PC and Scanner connection.  ";
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                ErrMsgShort = "Unable to retrieve scans from the scanner. ";
                this._ErrMsgDtl.Append(ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
            }
            finally
            {
                try
                {
                    // Copied here so the out values reflect whatever was recorded before a
                    // failure, including barcodes rejected during a decode that later threw.
                    NumOfBadScans = _NumOfBadScans;
                    ErrMsgDtl = _ErrMsgDtl.ToString();
                    // ClosePort waits 200 ms before closing.
                    ClosePort();
                }
                catch (Exception) {}
            }

            return blnRtn;
        }
        
        /// <summary>
        /// With no decoded scans, it still re-interrogates and clears the scanner and returns true
        /// whatever those two calls return. Otherwise it saves first and clears the scanner only
        /// after the save and a fresh interrogate both succeed, so a failed save leaves the scans
        /// on the device.
        /// </summary>
        private bool SaveAndClearScans(out string ErrMsgShort, out int NumOfScansRetrieved, out int NumOfScansSaved)
        {
            bool blnRtn = false;
            ErrMsgShort = string.Empty;
            NumOfScansSaved = 0;
            NumOfScansRetrieved = 0;

            try
            {
                // This branch also runs when every barcode in the reply was rejected, because
                // rejected barcodes never enter the list; the scanner is cleared in that case too.
                if (this._ListOfNewScans == null || this._ListOfNewScans.Count <= 0)
                {
                    this.Interrogate();
                    this.ClearScans();
                    blnRtn = true;
                }
                else
                {
                    // The retrieved count includes only barcodes that passed validation; rejected
                    // ones are counted in _NumOfBadScans.
                    NumOfScansRetrieved = this._ListOfNewScans.Count;

                    if (SaveScanData(out NumOfScansSaved))
                    {
                        // The scanner is interrogated again before clearing, as in the empty case,
                        // so ClearScans follows a fresh handshake.
                        if (Interrogate())
                        {
                            if (this.ClearScans())
                            {
                                blnRtn = true;
                            }
                            else
                            {
                                blnRtn = false;
                                ErrMsgShort = "Scans retrieved from scanner successfully, but the scans were not cleared from scanner.  Contact application support.";
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                            }
                        }
                        else
                        {
                            blnRtn = false;
                            ErrMsgShort = "Scans retrieved from scanner successfully, but the scans were not cleared from scanner.  Contact application support.";
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                        }
                    }
                    else
                    {
                        blnRtn = false;
                        ErrMsgShort = "Error retrieving scans.  Unable to write scans to pc file.  Try to upload scans again.  If problem persists, contact application support.";
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
                    }
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                ErrMsgShort = "Error retrieving scans.  Unable to write scans to pc file.  Try to upload scans again.  If problem persists, contact application support.";
                this._ErrMsgDtl.Append("SaveAndClearScans error -").Append(ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', ErrMsgShort);
            }

            return blnRtn;
        }
        
        /// <summary>
        /// Builds a new SerialPort at 9600 baud, 8 data bits, odd parity and one stop bit, with DTR
        /// raised, then opens it; read and write timeouts of 3000 ms are set after Open. It returns
        /// false instead of throwing. An access-denied error gets its own detail text, with a hint
        /// to check for other software using the port.
        /// </summary>
        private bool OpenPort(string PortNm)
        {
            try
            {
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', "Opening Port: " + PortNm);
                // A new object for each open, so no settings carry over from an earlier probe of a
                // different port.
                _serialPort = new SerialPort();
                _serialPort.PortName = PortNm;
                _serialPort.BaudRate = 9600;
                _serialPort.DataBits = 8;
                _serialPort.Parity = Parity.Odd;
                _serialPort.StopBits = StopBits.One;
                _serialPort.DtrEnable = true;
                _serialPort.Open();

                _serialPort.ReadTimeout = 3000;
                _serialPort.WriteTimeout = 3000;

                return true;
            }
            catch (UnauthorizedAccessException uax)
            {
                this._ErrMsgDtl.Append("Unauthorized Access to " + PortNm + "." + this._strNewLine);
                this._ErrMsgDtl.AppendLine("Check for USB Port conflicts with other active software (Synchs or Downloads via USB Port).");
                this._ErrMsgDtl.AppendLine("OpenPort error: ").Append(uax.ToString() + this._strNewLine);
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Unauthorized Access to Port: " + PortNm + "  Check for USB Port conflicts with other active software");

                return false;
            }
            catch (Exception ex)
            {
                this._ErrMsgDtl.AppendLine("OpenPort error: ").Append(ex.ToString() + this._strNewLine);
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Open Port Error: " + ex.ToString());

                return false;
            }
        }
        
        /// <summary>
        /// Waits 200 ms, then closes and disposes the port if one was created. Any error is ignored
        /// so this can run inside finally blocks.
        /// </summary>
        private void ClosePort()
        {
            try
            {
                System.Threading.Thread.Sleep(200);
                if (_serialPort != null)
                {
                    _serialPort.Close();
                    _serialPort.Dispose();
                }
            }
            catch (Exception) 
            {
            }
        }
        
        /// <summary>
        /// Writes the first count bytes of buffer, pausing 200 ms before and after to give the
        /// scanner time between frames. It returns false and records detail when the port is closed
        /// or the write throws, including a write that exceeds the 3000 ms timeout.
        /// </summary>
        private bool SendCommand(byte[] buffer, int count)
        {
            bool blnRtn = true;
            try
            {
                if (_serialPort.IsOpen)
                {
                    System.Threading.Thread.Sleep(200);
                    _serialPort.ReadTimeout = 3000;
                    _serialPort.WriteTimeout = 3000;
                    _serialPort.Write(buffer, 0, count);
                    System.Threading.Thread.Sleep(200);
                }
                else
                {
                    blnRtn = false;
                    this._ErrMsgDtl.Append("SendCommand error.  Serial Port not open.");
                }                      
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append("SendCommand error.  ").Append(ex.ToString());
            }
            return blnRtn;
        }
        
        /// <summary>
        /// Pulses DTR: if the line is high it is dropped for 175 ms, then raised again. OpenPort
        /// leaves DtrEnable true, so every call on an open port performs the full low-then-high
        /// pulse. Both catch branches record the exception and return false.
        /// </summary>
        private bool WakeUp()
        {
            bool blnRtn = true;
            try
            {
                if (_serialPort.DtrEnable)
                {
                    _serialPort.DtrEnable = false;
                    System.Threading.Thread.Sleep(175);
                }
                _serialPort.DtrEnable = true;
            }
            catch (System.IO.IOException ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append(ex.ToString());
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append(ex.ToString());
            }
            return blnRtn;
        }
        
        /// <summary>
        /// Wakes the scanner, waits 500 ms, sends the interrogate frame, waits another 500 ms and
        /// reads whatever has arrived. Success requires the reply to start with RESP_OK then
        /// RESP_STX. No bytes, a different header, or any exception, such as a one-byte reply
        /// failing the second-byte check, gives false with detail text naming the port.
        /// </summary>
        private bool Interrogate()
        {
            bool blnRtn = true;
            try
            {
                if (!WakeUp())
                {
                    blnRtn = false;
                }
                else
                {
                    int numOfBytes = -1;
                    System.Threading.Thread.Sleep(500);
                    // Send message to FOB
                    if (SendCommand(this._aInterrogateCmd, this._aInterrogateCmd.Length))
                    {
                        System.Threading.Thread.Sleep(500);
                        // This is a single read of the bytes already waiting, so any part of the
                        // reply that arrives after the 500 ms pause is not examined here.
                        numOfBytes = _serialPort.BytesToRead;
                        if (numOfBytes > 0)
                        {
                            byte[] buffer = new byte[numOfBytes];
                            _serialPort.Read(buffer, 0, numOfBytes);
                            if (buffer[0] == RESP_OK && buffer[1] == RESP_STX)
                            {
                                blnRtn = true;
                            }
                            else
                            {
                                blnRtn = false;
                                _ErrMsgDtl.Append("Could not communicate with the device on port: ");
                                _ErrMsgDtl.Append(this._serialPort.PortName);
                                _ErrMsgDtl.Append(".  ");
                                _ErrMsgDtl.Append("Invalid response code from the serial port. Resp:");
                                _ErrMsgDtl.Append(buffer[0].ToString());
                                _ErrMsgDtl.Append(this._strNewLine);
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Could not communicate with the device on port: " + this._serialPort.PortName);
                                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Invalid response code from the serial port. Resp:" + buffer[0].ToString());
                            }
                        }
                        else
                        {
                            blnRtn = false;
                            _ErrMsgDtl.Append("Could not communicate with the device on port: ");
                            _ErrMsgDtl.Append(this._serialPort.PortName);
                            _ErrMsgDtl.Append(".  ");
                            _ErrMsgDtl.Append("0 bytes received in the response from the interrogate command. ");
                            _ErrMsgDtl.Append(this._strNewLine);
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Could not communicate with the device on port: " + this._serialPort.PortName);
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "0 bytes received in the response from the interrogate command. ");
                        }
                    }
                    else
                    {
                        blnRtn = false;
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Could not interrogate the device on port: " + this._serialPort.PortName);
                    }
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append( ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Could not interrogate the device on port: " + this._serialPort.PortName + ": " + ex.Message);
            }
            return blnRtn;
        }
        
        /// <summary>
        /// Sends the upload frame, gathers the whole reply and decodes it when the header matches.
        /// It returns false for a failed send, no reply, a bad header, or any exception, including
        /// one rethrown by DecipherScans. A decoded reply returns true even when barcodes were
        /// rejected; BadScansFnd is set in that case instead.
        /// </summary>
        private bool UploadScans(out bool BadScansFnd)
        {
            bool blnRtn = true;
            
            BadScansFnd = false;

            try
            {
                System.Threading.Thread.Sleep(200);
                if (SendCommand(this._aUploadScansCmd, this._aUploadScansCmd.Length))
                {
                    // After a 5 s wait the reply is read until no more bytes arrive within 500 ms,
                    // so an upload too long for one read is decoded whole.
                    System.Threading.Thread.Sleep(5000);
                    int numOfBytes = -1;
                    numOfBytes = _serialPort.BytesToRead;
                    if (numOfBytes > 0)
                    {
                        System.IO.MemoryStream reply = new System.IO.MemoryStream();
                        while (numOfBytes > 0)
                        {
                            byte[] chunk = new byte[numOfBytes];
                            // Read can return fewer bytes than requested, so only the count
                            // actually read is written to the stream.
                            reply.Write(chunk, 0, _serialPort.Read(chunk, 0, numOfBytes));
                            System.Threading.Thread.Sleep(500);
                            numOfBytes = _serialPort.BytesToRead;
                        }
                        byte[] buffer = reply.ToArray();

                        // The header check is made on the assembled reply, so it requires at least
                        // two bytes; a shorter reply throws and ends in the catch below.
                        if (buffer[0] == RESP_OK && buffer[1] == RESP_STX)
                        {
                            bool blnSuccessfulScansFnd = DecipherScans(buffer);

                            if (blnSuccessfulScansFnd == false)
                            {
                                BadScansFnd = true;
                            }
                        }
                        else
                        {
                            blnRtn = false;
                            _ErrMsgDtl.Append("Upload Scans Error. ");
                            _ErrMsgDtl.Append("Invalid response code received on the upload command. Resp:");
                            _ErrMsgDtl.Append(buffer[0].ToString());
                            if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Upload Scans Error.  Invalid response code received on the upload command. Resp: " + buffer[0].ToString());
                        }
                    }
                    else
                    {
                        blnRtn = false;
                        _ErrMsgDtl.Append("Upload Scans - Scanner buffer empty.");
                        if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Upload Scans - Scanner buffer empty.");
                    }
                }
                else
                {
                    blnRtn = false;
                    _ErrMsgDtl.Append("  Upload Scans Error.");
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Upload Scans Error.");
                }
            }
            catch (System.IO.IOException ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append("Upload Scans - Error Retrieving Scans.  ").Append(ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Upload Scans - Error Retrieving Scans." + ex.ToString());
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append("Upload Scans - Error Retrieving Scans.  ").Append(ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Upload Scans - Error Retrieving Scans." + ex.ToString());
            }

            return blnRtn;
        }
        
        /// <summary>
        /// Decodes the upload reply into _ListOfNewScans. Records start at offset 10. Each record
        /// is a length byte L, then L-5 ASCII barcode bytes starting two bytes after it, and the
        /// next length byte sits L+1 bytes further on. A zero length byte, or the end of the
        /// buffer, ends the list. Returns false when any barcode was rejected, but decoding carries
        /// on past rejected barcodes. A reply that breaks off mid-record throws.
        /// </summary>
        private bool DecipherScans (byte[] buffer)
        {
            bool blnRtn = true;
            try
            {
                // A new list replaces any earlier one, so only this reply's barcodes are saved.
                this._ListOfNewScans = new System.Collections.Generic.List<ReorderItemsDtl>();

                int startNum = 10;
                int numOfBytes = 1;

                for (int i = startNum; i < buffer.Length; i++)
                {
                    if (buffer[i] == 0)
                    {
                        break;
                    }
                    else
                    {
                        numOfBytes = buffer[i];
                        // A length below 5, or one that runs past the buffer, makes GetString
                        // throw. The catch below passes it on, so UploadScans fails and neither
                        // saves the scans already in the list nor clears the scanner.
                        string barCd = System.Text.Encoding.ASCII.GetString(buffer, (i + 2), (numOfBytes - 5));
                        // Worked example: with a length byte of 12 at offset 10, the barcode is
                        // the 7 bytes at offsets 12 to 18, i becomes 22, and the loop's i++ places
                        // the next length byte at offset 23.
                        i = i + numOfBytes;

                        ReorderItemsDtl objReorderItemsDtl = new ReorderItemsDtl();
                        string barCdErrMsgDtl = string.Empty;                        

                        // ReorderItemsDtl validates and parses the barcode text. A rejected
                        // barcode is counted, its error text is appended on a new line, and
                        // decoding continues with the next record.
                        if (objReorderItemsDtl.SetDtlLnFromBarCdLabel_CALTANOR(barCd, out barCdErrMsgDtl))
                        {
                            this._ListOfNewScans.Add (objReorderItemsDtl);
                        }
                        else
                        {
                            blnRtn = false;
                            this._NumOfBadScans++;
                            this._ErrMsgDtl.Append(this._strNewLine).Append( barCdErrMsgDtl);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrown unchanged so that UploadScans' catch records the error and returns
                // false.
                throw;
            }

            return blnRtn;
        }
        
        /// <summary>
        /// Wakes the scanner, waits 500 ms, sends the clear frame, waits another 500 ms and reads
        /// whatever is waiting; success requires RESP_OK then RESP_STX. An empty reply makes the
        /// header check throw, which the catch turns into false with detail text.
        /// </summary>
        private bool ClearScans()
        {
            bool blnRtn = true;

            try
            {
                if (WakeUp())
                {
                    System.Threading.Thread.Sleep(500);
                    // Send message to FOB
                    if (SendCommand(this._aClearScansCmd, this._aClearScansCmd.Length))
                    {
                        int numOfBytes = -1;
                        System.Threading.Thread.Sleep(500);
                        numOfBytes = _serialPort.BytesToRead;
                        byte[] buffer = new byte[numOfBytes];
                        _serialPort.Read(buffer, 0, numOfBytes);
                        if (buffer[0] == RESP_OK && buffer[1] == RESP_STX)
                        {
                        }
                        else
                        {
                            blnRtn = false;
                        }
                    }
                    else
                    {
                        blnRtn = false;
                    }
                }
                else
                {
                    blnRtn = false;
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append("Error occurred during clearing of scans.  ").Append(ex.ToString());
            }
            return blnRtn;
        }

        /// <summary>
        /// Sends the power-down frame and, after 500 ms, accepts only a reply of exactly five bytes
        /// matching _aPowerDownCmdResult. An IOException gives false. Both callers ignore the
        /// return value, and any other exception is handled by the caller's own catch.
        /// </summary>
        private bool PowerDown()
        {
            bool blnRtn = true;

            try
            {
                System.Threading.Thread.Sleep(200);
                if (SendCommand(this._aPowerDownCmd, this._aPowerDownCmd.Length))
                {
                    int numOfBytes = -1;

                    System.Threading.Thread.Sleep(500);
                    numOfBytes = _serialPort.BytesToRead;

                    if (numOfBytes > 0)
                    {
                        byte[] buffer = new byte[numOfBytes];

                        // The count that Read actually returns decides the length check, so a
                        // reply still arriving in parts, or one longer than five bytes, fails.
                        if (_serialPort.Read(buffer, 0, numOfBytes) == 5)
                        {
                            if (buffer[0] == _aPowerDownCmdResult[0] && buffer[1] == _aPowerDownCmdResult[1] &&
                                buffer[2] == _aPowerDownCmdResult[2] && buffer[3] == _aPowerDownCmdResult[3] && buffer[4] == _aPowerDownCmdResult[4])
                            {
                                blnRtn = true;
                            }
                            else
                            {
                                blnRtn = false;
                            }
                        }
                        else
                        {
                            blnRtn = false;
                        }
                    }
                    else
                    {
                        blnRtn = false;
                    }
                }
            }
            catch (System.IO.IOException)
            {
                blnRtn = false;
            }

            return blnRtn;
        }
        
        /// <summary>
        /// Hands the whole decoded list to ReorderItems.SaveScans. On success the entire list is
        /// counted as saved; otherwise the data layer's message is added to the detail text and the
        /// saved count stays 0.
        /// </summary>
        private bool SaveScanData(out int NumOfScansSaved)
        {
            bool blnRtn = false;
            NumOfScansSaved = 0;
            try
            {
                ReorderItems objReorderItems = new ReorderItems();
                string dataAccessErrMsgDtl = string.Empty;
                   
                if (objReorderItems.SaveScans(this._ListOfNewScans, out dataAccessErrMsgDtl))
                {
                    blnRtn = true;
                    NumOfScansSaved = this._ListOfNewScans.Count;
                }
                else
                {
                    blnRtn = false;
                    _ErrMsgDtl.Append(dataAccessErrMsgDtl);
                }
            }
            catch (Exception ex)
            {
                blnRtn = false;
                _ErrMsgDtl.Append("Persist Scan Data Error.  ").Append(ex.ToString());
                if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', "Persist Scan Data Error.  " + ex.ToString());
            }

            return blnRtn;
        }
    }
}
