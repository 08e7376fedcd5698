/*
 * Keeps the application path in a static field; Load stores it and returns true, or returns false
 * for null or whitespace-only input.
 */
using System;
using InventoryScan_Common;

namespace InventoryScan_CALTANOR
{
    public class Config_CALTANOR
    {
        static string _AppPath = null;

        #region Static Members

        public static bool Load(string strAppPath)
        {
            if (strAppPath is null || strAppPath.Trim().Length == 0)
            {
                return false;
            }

            _AppPath = strAppPath;

            return true;
        }
        #endregion
    }
}
