/*
 * Makes sure two named subdirectories exist under the configured base directory, and creates
 * whichever one is missing. Each method lists the base directory's immediate subdirectories and
 * looks for one name from Config_VMI. Failures are reported through a bool and a message instead
 * of being thrown.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace InventoryScan_Common
{
    public class DataDir
    {
        public DataDir()
        { }

        /// <summary>
        /// Returns true when the data directory was already there or has just been created. Returns
        /// false, with the exception text in MsgDtl, otherwise.
        /// </summary>
        public bool Exists(out string MsgDtl)
        {
            bool success = true;
            MsgDtl = String.Empty;
            DirectoryInfo basePath = null;
            DirectoryInfo[] dirs = null;
            bool dataDirFound = false;

            try
            {

                basePath = new DirectoryInfo(Config_VMI.BasePath);
                dirs = basePath.GetDirectories();
                // The loop stops at the first match. The name comparison is exact and
                // case-sensitive.
                for (int i = 0; ((i < dirs.Length) && (!dataDirFound)); i++)
                {
                    if (dirs[i].Name.Equals(Config_VMI.DataDirName))
                    {
                        dataDirFound = true;
                    }
                }

                if (!dataDirFound)
                {
                    basePath.CreateSubdirectory(Config_VMI.DataDirName);
                }
            }
            catch (Exception e)
            {
                success = false;
                // A missing base path or denied access ends up here, so callers must check the
                // return value.
                MsgDtl = "Data directory error - " + e.ToString();
            }

            return success;
        }

        /// <summary>
        /// Runs the same check-and-create steps as Exists, for the persisted directory name.
        /// </summary>
        public bool PersistedExists(out string MsgDtl)
        {
            bool success = true;
            MsgDtl = String.Empty;
            DirectoryInfo basePath = null;
            DirectoryInfo[] dirs = null;
            bool dataDirFound = false;

            try
            {

                basePath = new DirectoryInfo(Config_VMI.BasePath);
                dirs = basePath.GetDirectories();
                for (int i = 0; ((i < dirs.Length) && (!dataDirFound)); i++)
                {
                    if (dirs[i].Name.Equals(Config_VMI.DataDirPersisted))
                    {
                        dataDirFound = true;
                    }
                }

                if (!dataDirFound)
                {
                    basePath.CreateSubdirectory(Config_VMI.DataDirPersisted);
                }
            }
            catch (Exception e)
            {
                success = false;
                MsgDtl = "Data directory error - " + e.ToString();
            }

            return success;
        }
    }
}
