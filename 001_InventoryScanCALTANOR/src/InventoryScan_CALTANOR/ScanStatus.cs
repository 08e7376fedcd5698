/*
 * Carries the state of a scan run from ScanWorker to its listener, both as progress user state and
 * as the worker's final Result. The first and fourth constructors carry a step and message for
 * progress (the fourth adds scan counts after retrieval). The other two carry a return code and
 * messages for the outcome. Fields not set stay at their defaults: false, 0, null for ErrDtlMsg
 * and empty for Msg. NumOfItemsSent has no constructor parameter and is set only through its
 * property.
 */
namespace InventoryScan_CALTANOR
{
    public class ScanStatus
    {
        // =======================================================================
        // Constructors
        // =======================================================================
        public ScanStatus(int inActiveStep, string inShortMsg)
        {
            _shortMsg = inShortMsg;
            _activeStep = inActiveStep;
        }

        public ScanStatus(bool inRetCd, string inShortMsg, string inErrDtlMsg)
        {
            _retCd = inRetCd;
            _shortMsg = inShortMsg;
            _errDtlMsg = inErrDtlMsg;
        }

        public ScanStatus(bool inRetCd, string inShortMsg)
        {
            _retCd = inRetCd;
            _shortMsg = inShortMsg;
        }

        public ScanStatus(int inActiveStep, string inShortMsg, int inNumOfScansRetrieved, int inNumOfBadScans)
        {

            _activeStep = inActiveStep;
            _shortMsg = inShortMsg;
            _numOfScansRetrieved = inNumOfScansRetrieved;
            _numOfBadScans = inNumOfBadScans;
        }



        // =======================================================================
        // Instance variables and Accessors
        // =======================================================================

        // return code
        private bool _retCd;
        /// <summary>
        /// ScanWorker sets this true only on the final success status; every progress status leaves
        /// it false.
        /// </summary>
        public bool RetCd
        {
            get
            {
                return _retCd;
            }

            set
            {
                _retCd = value;
            }

        }

        // primary message to be displayed
        private string _shortMsg = string.Empty;
        public string Msg
        {
            get
            {
                return _shortMsg;
            }

            set
            {
                _shortMsg = value;
            }

        }

        // detail message - may be more than 1 line
        private string _errDtlMsg;
        public string ErrDtlMsg
        {
            get
            {
                return _errDtlMsg;
            }

            set
            {
                _errDtlMsg = value;
            }

        }


        private int _numOfScansRetrieved;
        public int NumOfScansRetrieved
        {
            get
            {
                return _numOfScansRetrieved;
            }

            set
            {
                _numOfScansRetrieved = value;
            }

        }

        private int _numOfBadScans;
        public int NumOfBadScans
        {
            get
            {
                return _numOfBadScans;
            }

            set
            {
                _numOfBadScans = value;
            }

        }

        private int _activeStep;
        /// <summary>
        /// Stage reached: ScanWorker uses 0 to 3 for initialising, scanner found, scans retrieved
        /// and upload done.
        /// </summary>
        public int ActiveStep
        {
            get
            {
                return _activeStep;
            }

            set
            {
                _activeStep = value;
            }

        }

        private int _numOfItemsSent;
        public int NumOfItemsSent
        {
            get
            {
                return _numOfItemsSent;
            }

            set
            {
                _numOfItemsSent = value;
            }

        }



    }

}
