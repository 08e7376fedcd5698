using System;
using System.IO;

namespace InventoryScan_Common
{
    /// <summary>
    /// Debug and error log of the program, set as Config_VMI.LogFile. Each Write appends one line
    /// to the file named when it was made.
    /// </summary>
    public class Logger
    {
        private string _strFullFileName = null;

        public Logger(string strFullFileName)
        {
            _strFullFileName = strFullFileName;
        }

        /// <summary>
        /// Appends date and time, the type letter (such as 'D', 'I' or 'E') and the message. A
        /// failure to write is swallowed, so logging never stops the caller.
        /// </summary>
        public void Write(char cType, string strMsg)
        {
            try
            {
                lock (this)
                {
                    File.AppendAllText(_strFullFileName, string.Format("{0:G} {1} {2}\r\n", DateTime.Now, cType, strMsg));
                }
            }
            catch (Exception)
            { }
        }
    }
}
