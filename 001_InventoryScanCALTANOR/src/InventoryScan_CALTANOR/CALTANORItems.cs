/*
 * Uploads pending reorder items through InventoryScan_Common.ReorderItems. It first checks
 * internet connectivity and then that an upload file exists, and turns each outcome into a bool
 * plus a short user message and a detail message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using InventoryScan_Common;

namespace InventoryScan_CALTANOR
{
    class CALTANORItems
    {
        // ============================================================
        // UploadItems
        // ============================================================
        public bool UploadItems(out string strErrShortMsg, out string strErrDtlMsg, out int iNumOfItemsSent)
        {

            bool ret = false;  // fail by default
            iNumOfItemsSent = 0;
            InventoryScan_Common.ReorderItems reorderItems = null;
            strErrShortMsg = string.Empty;
            strErrDtlMsg = string.Empty;

            try
            {
                reorderItems = new InventoryScan_Common.ReorderItems();

                // The checks run in this order, so with no connection the missing-file case is
                // never reported. Both early exits leave the item count at 0 and the detail
                // message empty.
                if (!reorderItems.InternetConnAvailable())
                {
                    ret = false;
                    strErrShortMsg = "Internet connectivity not available.  Try again later.";

                }
                else if (!reorderItems.UploadFileExists())
                {
                    ret = false;
                    strErrShortMsg = "There are no items to be sent at this time.";
                }
                else
                {
                    // upload file and archive it
                    int iUploadResult = reorderItems.Upload(out strErrDtlMsg, out strErrShortMsg, out iNumOfItemsSent);

                    // Upload reports success as 0; any other code is a failure, with the messages
                    // and count left as Upload set them.
                    if (iUploadResult == 0)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                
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
