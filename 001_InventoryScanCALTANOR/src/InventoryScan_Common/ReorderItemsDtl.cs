/*
 * Represents one reorder line, an item number and a quantity, and converts it to and from text.
 * GetLnToWriteToFile and SetDtlFromFileLn write and read the upload-file form, and the two
 * SetDtlLnFromBarCdLabel methods parse scanned label text. IsDataValid checks the values and
 * CompareTo orders lines by item number. Parse errors are caught and logged through
 * Config_VMI.LogFile when it is set.
 */
using System;
using System.Text;
using InventoryScan_Common;

namespace InventoryScan_Common
{

    public class ReorderItemsDtl : IComparable
    {
        const string _PGM = "O7";
        const char _FILEDELIM = '@';
        const char _BARCDDELIM = '@';
        /// <summary>
        /// Labels may use either '@' or '|' between item number and quantity; file lines use '@'.
        /// </summary>
        public const char _FIELDDELIM = '|';

        private long _ItemNo;
        private int _Qty;
        /// <summary>
        /// Each conversion method sets this log prefix first, so the logged error names the method
        /// it came from.
        /// </summary>
        string strPrefix = string.Empty;


        public ReorderItemsDtl()
        {}

        public ReorderItemsDtl(
            long iItemNo,
            int iQty
            )
            :this()
        {
            _ItemNo = iItemNo;
            _Qty = iQty;
        }

        public void Clear()
        {
            _ItemNo = 0;
            _Qty = 0;
        }

        public Int64 ItemNo
        {
            get
            {
                return _ItemNo;
            }
            set
            {
                
                _ItemNo = value;

            }

        }

        public int Qty
        {
            get
            {
                return _Qty;
            }

            set
            {
                _Qty = value;

            }

        }
        /// <summary>
        /// Both rules are checked and their messages joined. ItemNo 0 with Qty -1 returns false
        /// with both messages, while Qty 0 is allowed.
        /// </summary>
        public bool IsDataValid(out string strOutMsg)
        {
            bool ret = true;
            strOutMsg = string.Empty;

            try
            {
                StringBuilder sbOutMsg = new StringBuilder();

                if (_ItemNo <= 0)
                {
                    ret = false;
                    sbOutMsg.Append("Item Number required.  ");
                }

                if (_Qty < 0)
                {
                    ret = false;
                    sbOutMsg.Append("Quantity must be 0 or greater.  ");
                }

                strOutMsg = sbOutMsg.ToString();

            }
            catch (Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Fields are run together with no separator, e.g. ItemNo:12345Qty:3.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("ItemNo:");
            sb.Append(_ItemNo);

            sb.Append("Qty:");
            sb.Append(_Qty);

            return sb.ToString();
        }


        /// <summary>
        /// Writes the _PGM prefix, the item number, '@' and the quantity; ItemNo 12345 and Qty 3
        /// give O712345@3.
        /// </summary>
        public string GetLnToWriteToFile()
        {
            strPrefix = "ReorderItemsDtl.GetLnToWriteToFile --> ";
            StringBuilder sbBuffer = new StringBuilder();

            try
            {

                sbBuffer.Append(_PGM);
                sbBuffer.Append(_ItemNo);
                sbBuffer.Append(_FILEDELIM);

                sbBuffer.Append(_Qty);

            }
            catch (ArgumentOutOfRangeException eXcep1)
            {
                try
                {
                    if (Config_VMI.LogFile != null)
                        Config_VMI.LogFile.Write('E', strPrefix + eXcep1.Message);
                }
                catch (Exception)
                { }

            }


            return sbBuffer.ToString();
        }

        /// <summary>
        /// Reverses GetLnToWriteToFile. Returns 0 on success, or 1 with the error logged when a
        /// field is missing or not numeric.
        /// </summary>
        public int SetDtlFromFileLn(string strLn)
        {
            strPrefix = "ReorderItemsDtl.SetDtlFromFileLn --> ";
            int ret = 0;

            try
            {
                char[] cArrDelim;
                string[] strResults;
                // split main fields
                cArrDelim = new char[] { _FILEDELIM };
                strResults = strLn.Split(cArrDelim);

                if (strResults != null)
                {
                    // The prefix is stripped by its length, not compared, so O712345@3 gives
                    // ItemNo 12345 and Qty 3. A first field no longer than the prefix leaves
                    // ItemNo unchanged.
                    if (strResults[0].Length > _PGM.Length)
                    {
                        string strItemNo = strResults[0].Substring(_PGM.Length, (strResults[0].Length - _PGM.Length));
                        _ItemNo = long.Parse(strItemNo);
                    }
                    // A line without '@' has no second field, so this index throws and the method
                    // returns 1.
                    _Qty = int.Parse(strResults[1]);

                }

            }
            catch (Exception eXcep)
            {
                ret = 1;

                try
                {
                    if (Config_VMI.LogFile != null)
                        Config_VMI.LogFile.Write('E', strPrefix + eXcep.Message);
                }
                catch (Exception)
                { }

            }
            return ret;
        }

        /// <summary>
        /// Returns false on bad input with the full exception text in ErrMsgDtl. For example,
        /// "12345|6" sets ItemNo 12345 and Qty 6; fields after the second are ignored.
        /// </summary>
        public bool SetDtlLnFromBarCdLabel_CALTANOR(string strBarCodeTxt, out string ErrMsgDtl)
        {
            strPrefix = "ReorderItemsDtl.SetDtlLnFromBarCdLabel_CALTANOR --> ";
            bool bRetVal = true;

            ErrMsgDtl = string.Empty;

            try
            {
                char[] cArrDelim;
                string[] strResults;

                // split main fields
                cArrDelim = new char[] { _BARCDDELIM, _FIELDDELIM };
                strResults = strBarCodeTxt.Split(cArrDelim);

                if (strResults != null)
                {
                    // ItemNo is assigned before Qty is parsed, so a bad quantity leaves the new
                    // item number beside the old quantity.
                    _ItemNo = long.Parse(strResults[0]);
                    _Qty = int.Parse(strResults[1]);
                }
                else
                {
                    bRetVal = false;
                }

            }
            catch (Exception eXcep1)
            {
                ErrMsgDtl = "Incorrect bar code label format." + eXcep1.ToString();
                bRetVal = false;
                if (Config_VMI.LogFile != null)
                    Config_VMI.LogFile.Write('E', strPrefix + ErrMsgDtl);
            }

            return bRetVal;
        }

        /// <summary>
        /// Same parsing as the _CALTANOR variant, but returns 0 or 1, gives a fixed message, and
        /// logs only the exception message.
        /// </summary>
        public int SetDtlLnFromBarCdLabel(string strBarCodeTxt, out string ErrMsg)
        {
            strPrefix = "ReorderItemsDtl.SetDtlLnFromBarCdLabel --> ";
            int ret = 0;

            ErrMsg = string.Empty;

            try
            {
                char[] cArrDelim;
                string[] strResults;

                // split main fields
                cArrDelim = new char[] {_BARCDDELIM, _FIELDDELIM};

                strResults = strBarCodeTxt.Split(cArrDelim);

                if (strResults != null)
                {
                    ItemNo = long.Parse(strResults[0]);
                    _Qty = int.Parse(strResults[1]);
                }


            }
            catch (Exception eXcep)
            {
                ErrMsg = "Incorrect bar code label format.";

                try
                {
                    if (Config_VMI.LogFile != null)
                        Config_VMI.LogFile.Write('E', strPrefix + eXcep.Message);
                }
                catch (Exception)
                { }
                ret = 1;
            }
            return ret;
        }

        /// <summary>
        /// Lets lists of lines sort by item number; any other argument, including null, throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ReorderItemsDtl)
            {
                ReorderItemsDtl comparePart = (ReorderItemsDtl)obj;
                return this.ItemNo.CompareTo(comparePart.ItemNo);
            }
            else
            {
                throw new ArgumentException("object is not a ReorderItemsDtl");
            }
        }


    } // end class

}  // end namespace
