/*
 * Holds the scanner program's settings in static fields, filled either from hard-coded production
 * defaults by Initialize or from invscanconfig.xml beside the executing assembly by Retrieve, plus
 * proxy settings from an optional proxyconfig.xml whose values pass through Rijndael.EncryptString
 * and DecryptString. Once the values are loaded, SetDataDirPath, SetReorderFullFileName and
 * SetPersistedReorderFullFileName join the base path, folder names and file name into full paths,
 * so those steps must run after the base path is known. Each loader returns 0 on success or 1 on
 * failure, with the reasons gathered in an out string and exceptions caught rather than passed on.
 * SetUploadURL, SetBusinessUnit and SaveProxyValues write changes back to the XML files as well as
 * memory, and DumpToLog sends a summary to the Logger assigned through LogFile.
 */
using System;
using System.Data;
using System.Windows;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Text;

namespace InventoryScan_Common 
{
  /// <summary>
  /// Every member is static, so there is one set of settings per process, and a later Initialize or
  /// Retrieve overwrites what an earlier one loaded.
  /// </summary>
  internal class Config_VMI
	{
		/// <summary>
		/// This class is used for setting and retrieving the
		/// configuration data.  Configuration data is stored
		/// within the executable's directory.
		/// </summary>

    private const string CONFIGFILENAME = @"\invscanconfig.xml";
    /// <summary>
    /// This name, like the config file name above, starts with the separator because both are
    /// appended straight to the assembly directory, e.g. "C:\Scan" gives
    /// "C:\Scan\invscanconfig.xml".
    /// </summary>
    private const string PROXYFILENAME = @"\proxyconfig.xml";

    /// <summary>
    /// Column names that SetUploadURL and SetBusinessUnit look up in the DataSet built from the
    /// config file, so they must match the element names there.
    /// </summary>
    private const string UPLOADURL = "UploadURL";
    private const string BUSINESSUNIT = "BusinessUnit";
    /// <summary>
    /// Upper-case keys that UploadParam compares against the business unit to pick one of the two
    /// upload parameter strings.
    /// </summary>
    private const string QUAVARIX = "QUAVARIX";
    private const string DORTALIA = "DORTALIA";
    /// <summary>
    /// Passphrase handed to Rijndael both when proxy values are read and when they are written, so
    /// the two directions must use the same constant.
    /// </summary>
    private const string GISPASSWORD = "<ENCRYPTION_PASSPHRASE>";

    private const string UPLOADURLDEV = "http://dev.scanhost.example/bot/quavarixscanv1.aspx";
    private const string UPLOADURLDEMO = "http://qa.scanhost.example/bot/trainingscanv1.aspx";
    private const string UPLOADURLQA = "http://qa.scanhost.example/bot/quavarixscanv1.aspx";
    /// <summary>
    /// The production URL and first parameter are what Initialize loads; Retrieve replaces them
    /// only when the config file contains those elements.
    /// </summary>
    private const string UPLOADURLPROD = "https://inventory.scanhost.example/bot/quavarixscanv1.aspx";
    private const string UPLOADPARAM1PROD = "org:prod01,user:vmiscanner,pwd:<UPLOAD_PASSWORD>,deviceid:quavarix";

    private const string APPTITLE_PROD = "Quavarix Inventory Scan";

    
		/// <summary>
		/// Separator used whenever path parts are joined.
		/// </summary>
		private const string PATHDELIM = @"\";

    public const string _PGM_REORDER = "O7";

		/// <summary>
		/// Settings start null; validation in GetConfigValues treats null and blank alike.
		/// </summary>
		private static string _strDataDirName = null;
		private static string _strBasePath = null;
		private static string _strReorderFileName = null;
		private static string _strReorderFullFileName = null;
		/// <summary>
		/// These defaults hold only until Initialize sets 4 and 10 or the config file supplies
		/// numbers.
		/// </summary>
		private static int _iNumOfBckupFiles = 5;
    private static int _iNumLogFiles = 10;
		private static string _strDnsCheck = null;
    private static string _strAppDir = null;
    private static string _strUploadURL = null;
    private static string _strUploadParam1 = null;
    private static string _strUploadParam2 = null;
    private static string _strLogFileName = null;
    private static string _strLogFullFileName = null;
    private static string _strBusinessUnit = null;
    /// <summary>
    /// Has no default, so only the config file sets it, and GetConfigValues reports an error when
    /// it is absent.
    /// </summary>
    private static string _strDataDirPersisted = null;
    /// <summary>
    /// Derived full paths; the two log paths are assigned from outside through their properties.
    /// </summary>
    private static string _strPersistedReorderFullFileName = null;
    private static string _strPersistedLogFullFileName = null;
    private static string _strDataDirPath = null;

    /// <summary>
    /// Proxy settings stay as text, including the "N" flags and the port.
    /// </summary>
    private static string _strAppName = null;
    private static string _strProxyNeeded = null;
    private static string _strProxyServerName = null;
    private static string _strProxyServerPort = null;
    private static string _strProxyAllowRedirect = null;
    private static string _strProxyAuthenticationRequired = null;
    private static string _strProxyUserName = null;
    private static string _strProxyPassword = null;

    /// <summary>
    /// Assigned through LogFile; DumpToLog writes nothing while it is null.
    /// </summary>
    private static Logger _mLog = null;

	/*
	* M E T H O D S
	*/
    public static int Retrieve(out string outMsg)
    {
      int error = 0;
      outMsg = string.Empty;

      try
      {
        error = GetConfigValues(out outMsg);
        if (error == 0)
        {
          if (!SetDataDirPath())
          {
            error = 1;
            outMsg += "Error creating data directory path.  ";
          }
          if (!SetReorderFullFileName())
          {
            error = 1;
            outMsg += "Error creating reorder file full name (including path).  ";
          }
          // Needs DataDirPersisted, which the validation above has already required to be
          // non-blank.
          if (!SetPersistedReorderFullFileName())
          {
            error = 1;
            outMsg += "Error creating reorder file full name (including path).  ";
          }
        }

      }
      catch (Exception err)
      {
        error = 1;
        outMsg += "Error: " + err.Message;
      }
      return error;
    }
     

    /// <summary>
    /// Takes the base path from the caller instead of a file, then derives the data and reorder
    /// paths and loads the proxy file. A blank path is still stored and the method carries on, so
    /// SetDataDirPath fails as well and outMsg ends up with both "Application execution path not
    /// available" and "Unable to set data directory path." DataDirPersisted and the persisted
    /// reorder name are left unset.
    /// </summary>
    public static int Initialize(string strApplExecPath, out string outMsg) {

      outMsg = string.Empty;
      string outMsgProx = string.Empty;
      int error = 0;

		  try
		  {
        _strDataDirName = "data";
        _strReorderFileName = "QUALENIAReordItems.txt";
        _iNumOfBckupFiles = 4;
        _iNumLogFiles = 10;
        _strDnsCheck = "http://www.scanhost.example";
        _strUploadURL = UPLOADURLPROD;
        _strUploadParam1 = UPLOADPARAM1PROD;
        _strUploadParam2 = "org:agi,adaptor:agi1";
        _strLogFileName = "CALTANORScanLog.txt";
        _strBusinessUnit = "quavarix";
        _strAppName = APPTITLE_PROD;

        if (strApplExecPath == null || strApplExecPath.Trim().Length == 0)
        {
          error = 1;
          outMsg += "Application execution path not available";
        }
        _strBasePath = strApplExecPath;
        if (!SetDataDirPath())
        {
          error = 1;
          outMsg += "Unable to set data directory path.";
        }
        if (!SetReorderFullFileName())
        {
          error = 1;
          outMsg += "Unable to set ReorderFullFileName.";
        }
        if (GetProxyValues(out outMsgProx) != 0)
        {
          error = 1;
          outMsg += outMsgProx;
        }
		  }
		  catch(Exception err)
		  {
			  error = 1;
			  outMsg = "Error: " + err.Message;
		  }
		  return error;
	    }


      /// <summary>
      /// Streams the XML and remembers the last element name opened; each text node is stored under
      /// that name, so nesting is ignored and unknown elements are skipped. A field missing from
      /// the file keeps its earlier value, so after Initialize only the two counts and
      /// DataDirPersisted have to be present; without Initialize, every field must be.
      /// </summary>
      private static int GetConfigValues(out string outMsg)
      {
        int error = 0;
        outMsg = string.Empty;

        XmlTextReader xReader = null;

        // Locals rather than fields, so these two counts must appear in every file read, whatever
        // ran before.
        string strNumOfBckupFiles = string.Empty;
        string strNumLogFiles = string.Empty;

        try
        {
          // Sets the directory that SetUploadURL and SetBusinessUnit later use to locate the
          // config file.
          _strAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
          xReader = new XmlTextReader(_strAppDir + CONFIGFILENAME);
          // With no resolver, DTDs or external entities referenced by the file are not fetched.
          xReader.XmlResolver = null;
          string strCurrentElement = null;
          while (xReader.Read())
          {
            // Indentation arrives as Whitespace nodes, not Text, so it never overwrites a stored
            // value.
            if (xReader.NodeType == XmlNodeType.Element)
            {
              strCurrentElement = xReader.Name;
            }
            if (xReader.NodeType == XmlNodeType.Text)
            {
              switch (strCurrentElement)
              {
                case "EzCribDataDir": _strDataDirName = xReader.Value; break;
                case "BasePath": _strBasePath = xReader.Value; break;
                case "EzCribReorderFileNm": _strReorderFileName = xReader.Value; break;
                case "NumOfBckupFiles": strNumOfBckupFiles = xReader.Value; break;
                case "NumLogFiles": strNumLogFiles = xReader.Value; break;
                case "DnsCheck": _strDnsCheck = xReader.Value; break;
                case "UploadURL": _strUploadURL = xReader.Value; break;
                case "UploadParam1": _strUploadParam1 = xReader.Value; break;
                case "UploadParam2": _strUploadParam2 = xReader.Value; break;
                case "EzCribLogFileNm": _strLogFileName = xReader.Value; break;
                case "BusinessUnit": _strBusinessUnit = xReader.Value; break;
                case "DataDirPersisted": _strDataDirPersisted = xReader.Value; break;
              }
            }
          }


          // Validate values
          if (_strDataDirName == null || _strDataDirName.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing data path.  ";
          }
          if (_strBasePath == null || _strBasePath.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing base path.  ";
          }
          if (_strReorderFileName == null || _strReorderFileName.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing reorder file name.  ";
          }
          if (strNumOfBckupFiles == null || strNumOfBckupFiles.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing number of backup files parameter.  ";
          }
          else
          {
            // Int32.Parse throws on text such as "four"; the catch then replaces outMsg with the
            // exception message, dropping reasons gathered so far and skipping the remaining
            // checks.
            _iNumOfBckupFiles = Int32.Parse(strNumOfBckupFiles);
          }
          if (strNumLogFiles == null || strNumLogFiles.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing number of log files parameter.  ";
          }
          else
          {
            _iNumLogFiles = Int32.Parse(strNumLogFiles);
          }
          if (_strDnsCheck == null || _strDnsCheck.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing DNS Check value.  ";
          }
          if (_strUploadURL == null || _strUploadURL.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing Upload URL value.  ";
          }
          if (_strUploadParam1 == null || _strUploadParam1.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing Upload Param1 value.  ";
          }
          if (_strUploadParam2 == null || _strUploadParam2.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing Upload Param2 value.  ";
          }
          if (_strLogFileName == null || _strLogFileName.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing EzCrib Log File Name Param value.  ";
          }
          if (_strBusinessUnit == null || _strBusinessUnit.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing Business Unit value (Quavarix or Dortalia).  ";
          }
          else
          {
            // Upper-cased only on this path; Initialize and SetBusinessUnit keep the case they are
            // given.
            _strBusinessUnit = _strBusinessUnit.ToUpper();
          }
          if (_strDataDirPersisted == null || _strDataDirPersisted.Trim().Length == 0)
          {
            error = 1;
            outMsg += "Missing Persisted Data Directory Param value.  ";
          }

        }
        catch (Exception e)
        {
          error = 1;
          outMsg = e.Message;
        }
        finally
        {
          try
          {
            // If the reader was never constructed it is null and Close throws; the empty catch
            // keeps that from changing the result.
            xReader.Close();
          }
          catch (Exception) { }
        }
        return error;
      }


      /// <summary>
      /// Uses the same last-element scheme as GetConfigValues, decrypting each value. When the file
      /// exists, the three flags start at "N", so an absent element means no, while name, port,
      /// user and password keep earlier values. When the file is missing, the fields are blanked,
      /// except the port, which is not among them. A decryption exception stops the read, leaves
      /// fields already read in place and returns 1.
      /// </summary>
      private static int GetProxyValues(out string outMsg)
      {
        int error = 0;
        outMsg = string.Empty;

        XmlTextReader xReader = null;
        string strXmlFile = string.Empty;

        try
        {
          _strAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
          strXmlFile = _strAppDir + PROXYFILENAME;
          if (File.Exists(strXmlFile))
          {
            xReader = new XmlTextReader(_strAppDir + PROXYFILENAME);
            xReader.XmlResolver = null;
            string strCurrentElement = null;

            // Set default values
            _strProxyNeeded = "N";
            _strProxyAuthenticationRequired = "N";
            _strProxyAllowRedirect = "N";


            while (xReader.Read())
            {
              if (xReader.NodeType == XmlNodeType.Element)
              {
                strCurrentElement = xReader.Name;
              }
              if (xReader.NodeType == XmlNodeType.Text)
              {
                switch (strCurrentElement)
                {
                  case "ProxyNeeded": _strProxyNeeded = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyServerName": _strProxyServerName = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyServerPort": _strProxyServerPort = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyAllowRedirect": _strProxyAllowRedirect = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyAuthenticationRequired": _strProxyAuthenticationRequired = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyUserName": _strProxyUserName = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                  case "ProxyPassword": _strProxyPassword = Rijndael.DecryptString(xReader.Value, GISPASSWORD); break;
                }
              }
            }
          }
          else
          { 
            _strProxyNeeded = string.Empty;
            _strProxyServerName = string.Empty;
            _strProxyAllowRedirect = string.Empty;
            _strProxyAuthenticationRequired = string.Empty;
            _strProxyUserName = string.Empty;
            _strProxyPassword = string.Empty;
          }
        }
        catch (Exception e)
        {
          error = 1;
          outMsg = e.Message;
        }
        finally
        {
          try
          {
            xReader.Close();
          }
          catch (Exception) { }
        }
        return error;
      }


      /// <summary>
      /// Writes the in-memory proxy fields, each encrypted, under configuration/ProxyServer, after
      /// renaming the current file to proxyconfig.xml.old and deleting any older backup, so one
      /// previous version is kept. Callers set the values through the proxy properties before
      /// calling this.
      /// </summary>
      public static int SaveProxyValues(out string outMsg)
      {
        int error = 0;
        outMsg = string.Empty;

        XmlTextWriter xWriter = null;

        string strTopElement = "configuration";
        string strProxyClass = "ProxyServer";

        string strProxyNeeded = "ProxyNeeded";
        string strProxyServerName = "ProxyServerName";
        string strProxyServerPort = "ProxyServerPort";
        string strProxyAllowRedirect = "ProxyAllowRedirect";
        string strProxyAuthenticationRequired = "ProxyAuthenticationRequired";
        string strProxyUserName = "ProxyUserName";
        string strProxyPassword = "ProxyPassword";

        string strXmlFile = string.Empty;
        string strXmlFileOld = string.Empty;


        try
        {
          _strAppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
          strXmlFileOld = _strAppDir + PROXYFILENAME + ".old";
          strXmlFile = _strAppDir + PROXYFILENAME;

          // Get rid of the OLD--Can do this b/c will never change IP proxy address(es)
          if (File.Exists(strXmlFile))
          {
            if (File.Exists(strXmlFileOld))
            {
              File.Delete(strXmlFileOld);
            }
            // File.Move throws when the target already exists, hence the delete just above.
            File.Move(strXmlFile, strXmlFileOld);
          }
          // With a null encoding, XmlTextWriter writes UTF-8 and leaves the encoding attribute out
          // of the declaration.
          xWriter = new XmlTextWriter(strXmlFile, null);
          xWriter.Formatting = Formatting.Indented;
          xWriter.WriteStartDocument();
          xWriter.WriteStartElement(strTopElement);
          xWriter.WriteStartElement(strProxyClass);

          // Proxy Needed?
          xWriter.WriteStartElement(strProxyNeeded);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyNeeded, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy Server Name
          xWriter.WriteStartElement(strProxyServerName);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyServerName, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy Server Port
          xWriter.WriteStartElement(strProxyServerPort);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyServerPort, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy Allow Redirect
          xWriter.WriteStartElement(strProxyAllowRedirect);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyAllowRedirect, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy Authentication Required
          xWriter.WriteStartElement(strProxyAuthenticationRequired);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyAuthenticationRequired, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy User Name
          xWriter.WriteStartElement(strProxyUserName);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyUserName, GISPASSWORD));
          xWriter.WriteEndElement();

          // Proxy User Password
          xWriter.WriteStartElement(strProxyPassword);
          xWriter.WriteString(Rijndael.EncryptString(_strProxyPassword, GISPASSWORD));
          xWriter.WriteEndElement();

          // Closes ProxyServer and then configuration.
          xWriter.WriteEndElement();
          xWriter.WriteEndElement();
        }
        catch (Exception e)
        {
          error = 1;
          outMsg = e.Message;
        }
        finally
        {
          try
          {
            // Runs even after a failure part-way through; WriteEndDocument closes any elements
            // still open before the flush. If the writer was never created, these calls throw and
            // are ignored.
            xWriter.WriteEndDocument();
            xWriter.Flush();
            xWriter.Close();
          }
          catch (Exception) { }
        }
        return error;
      }



      /// <summary>
      /// Null until Retrieve or Initialize has built it.
      /// </summary>
      public static string ReorderFullFileName
      {
        get { return _strReorderFullFileName; }
      }


      public static string ReorderFileName
      {
        get { return _strReorderFileName; }
      }

      public static string BasePath
      {
        get { return _strBasePath; }
      }

      public static string DataDirName
      {
        get { return _strDataDirName; }
      }

      public static string DataDirPath
      {
        get { return _strDataDirPath; }
      }

      /// <summary>
      /// Must be assigned before DumpToLog writes anything.
      /// </summary>
      public static Logger LogFile
      {
        get { return _mLog; }
        set { _mLog = value; }
      }


      /// <summary>
      /// Gives, for example, BasePath "C:\Scan" and persisted folder "saved" as
      /// "C:\Scan\saved\QUALENIAReordItems.txt". retVal is never set false, so Retrieve's check on
      /// this step always passes, and an exception leaves the previous value in place.
      /// </summary>
      private static bool SetPersistedReorderFullFileName()
      {   
        bool retVal = true;
        StringBuilder outPath = null;
        try
        {
          // The persisted directory lies under BasePath, where DataDir.PersistedExists creates it.
          // Unlike SetDataDirPath, the delimiter is always added, so a base path ending in "\"
          // produces a doubled separator.
          outPath = new StringBuilder(_strBasePath).Append(PATHDELIM).Append(_strDataDirPersisted);
          outPath.Append(PATHDELIM).Append(_strReorderFileName);
          _strPersistedReorderFullFileName = outPath.ToString();
        }
        catch (Exception)
        {
        }
        return retVal;
      }

      private static bool SetReorderFullFileName()
      {   
        // retVal is never changed, so callers always see success for this step; an exception keeps
        // the earlier full name.
        bool retVal = true;
        StringBuilder outPath = null;
        try
        {
          // Depends on SetDataDirPath having run, e.g. "C:\Scan\data" gives
          // "C:\Scan\data\QUALENIAReordItems.txt". A null data path yields only the delimiter and
          // file name.
          outPath = new StringBuilder(_strDataDirPath);
          outPath.Append(PATHDELIM).Append(_strReorderFileName);
          _strReorderFullFileName = outPath.ToString();
        }
        catch (Exception)
        {
        }
        return retVal;
      }

      /// <summary>
      /// Adds a separator only when the base path lacks a trailing one, so "C:\Scan" and "C:\Scan\"
      /// both give "C:\Scan\data". Returns false only for a blank base path, leaving any earlier
      /// DataDirPath untouched.
      /// </summary>
      private static bool SetDataDirPath()
      {
        bool retVal = true;
        StringBuilder outPath = null;
        try
        {

          if (_strBasePath == null || _strBasePath.Trim().Length == 0)
          {
            retVal = false;
          }
          else
          {
            outPath = new StringBuilder(_strBasePath);
            if (!_strBasePath.EndsWith(@"\"))
            {
              outPath.Append(PATHDELIM);
            }
            outPath.Append(_strDataDirName);
            _strDataDirPath = outPath.ToString();
          }
        }
        catch (Exception)
        {
        }
        return retVal;
      }

      public static int NumOfBckupFiles
      {
        get { return _iNumOfBckupFiles; }
      }


      public static int NumLogFiles
      {
        get { return _iNumLogFiles; }
      }


      public static string DnsCheck
      {
        get { return _strDnsCheck; }
      }


      /// <summary>
      /// Set by whichever of GetConfigValues, GetProxyValues or SaveProxyValues ran last, and null
      /// before any of them has run.
      /// </summary>
      public static string AppDir
      {
        get { return _strAppDir; }
      }


      public static string UploadURL
      {
        get { return _strUploadURL; }
      }


      public static string UploadParam 
      {
        get 
        {
          // The unit is upper-cased before the comparison, because Initialize and SetBusinessUnit
          // store it as given ("quavarix"). Any unit other than the two known ones yields empty,
          // and a unit that was never loaded throws.
          if (_strBusinessUnit.ToUpper().Equals(QUAVARIX))
          {  
            return _strUploadParam1; 
          }
          else if (_strBusinessUnit.ToUpper().Equals(DORTALIA))
          {  
            return _strUploadParam2; 
          }
          else
          {  
            return string.Empty;  
          }
        }
      }


      public static string LogFileName
      {
        get { return _strLogFileName; }
      }


      public static string BusinessUnit
      {
        get { return _strBusinessUnit; }
      }


      public static string PersistedReorderFullFileName
      {
        get { return _strPersistedReorderFullFileName; }
      }


      /// <summary>
      /// Nothing in this class derives the two log paths; they hold whatever a caller last
      /// assigned.
      /// </summary>
      public static string PersistedLogFullFileName
      {
        get { return _strPersistedLogFullFileName; }
        set { _strPersistedLogFullFileName = value; }
      }


      public static string LogFullFileName
      {
        get { return _strLogFullFileName; }
        set { _strLogFullFileName = value; }
      }

      public static string DataDirPersisted
      {
        get { return _strDataDirPersisted; }
      }

      /// <summary>
      /// The proxy setters change only memory; the values reach proxyconfig.xml only when
      /// SaveProxyValues runs.
      /// </summary>
      public static string ProxyNeeded
      {
        get { return _strProxyNeeded; }
        set { _strProxyNeeded = value; }
      }


      public static string ProxyServerName
      {
        get { return _strProxyServerName; }
        set { _strProxyServerName = value; }
      }


      public static string ProxyServerPort
      {
        get { return _strProxyServerPort; }
        set { _strProxyServerPort = value; }
      }


      public static string ProxyAllowRedirect
      {
        get { return _strProxyAllowRedirect; }
        set { _strProxyAllowRedirect = value; }
      }


      public static string ProxyAuthenticationRequired
      {
        get { return _strProxyAuthenticationRequired; }
        set { _strProxyAuthenticationRequired = value; }
      }


      public static string ProxyUserName
      {
        get { return _strProxyUserName; }
        set { _strProxyUserName = value; }
      }


      public static string ProxyPassword
      {
        get { return _strProxyPassword; }
        set { _strProxyPassword = value; }
      }


      public static string AppName
      {
        get { return _strAppName; }
        set { _strAppName = value; }
      }



      public static int SetUploadURL(out string outErr, string NewUrl)
      {
        int iRetVal = 0;

        outErr = string.Empty;
        DataSet ds = null;


        try
        {
          if (NewUrl == null || NewUrl.Trim().Length == 0)
          {
            outErr = "Missing Upload URL";
            iRetVal = 1;
          }
          else if (NewUrl.StartsWith(@"http://") || NewUrl.StartsWith(@"https://"))
          {
            ds = new DataSet();
            // Needs AppDir; while it is null the path is just "\invscanconfig.xml". The new value
            // goes into the first row of the first table, and a file without an UploadURL element
            // gives a table lacking that column, so the assignment throws.
            ds.ReadXml(_strAppDir + CONFIGFILENAME);
            DataRowCollection drc = ds.Tables[0].Rows;
            DataRow dr = drc[0];
            dr[UPLOADURL] = NewUrl.Trim();
            ds.WriteXml(_strAppDir + CONFIGFILENAME);

            _strUploadURL = NewUrl.Trim();
          }
          else
          {
            outErr = "Upload URL must contain HTTP or HTTPS";
            iRetVal = 1;
          }

        }
        catch (Exception e)
        {
          iRetVal = 1;
          outErr = e.ToString();
        } 

        return iRetVal;
      }



      /// <summary>
      /// Follows the same read, change and write-back sequence as SetUploadURL, but without
      /// checking the value against the two known units, so any other unit makes UploadParam return
      /// empty. The value is stored trimmed but not upper-cased.
      /// </summary>
      public static int SetBusinessUnit(out string outErr, string NewBusUnit)
      {
        int iRetVal = 0;

        outErr = string.Empty;
        DataSet ds = null;

        try
        {
          if (NewBusUnit == null || NewBusUnit.Trim().Length == 0)
          {
            outErr = "Missing Business Unit";
            iRetVal = 1;
          }
          else
          {
            ds = new DataSet();
            ds.ReadXml(_strAppDir + CONFIGFILENAME);
            DataRowCollection drc = ds.Tables[0].Rows;
            DataRow dr = drc[0];
            dr[BUSINESSUNIT] = NewBusUnit.Trim();
            ds.WriteXml(_strAppDir + CONFIGFILENAME);

            _strBusinessUnit = NewBusUnit.Trim();
          }

        }
        catch (Exception e)
        {
          iRetVal = 1;
          outErr = e.ToString();
        }

        return iRetVal;
      }



      /// <summary>
      /// Writes each loaded setting with the 'D' code; the proxy port, user name, password and
      /// upload parameters are left out of the dump.
      /// </summary>
      public static void DumpToLog()
      {
        if (_mLog != null)
        {
          _mLog.Write('D', "From Config:");
          _mLog.Write('D', "******************");
          _mLog.Write('D', "Base Path: " + _strBasePath);
          _mLog.Write('D', "Data Dir: " + _strDataDirName);
          _mLog.Write('D', "Num Backup Files: " + _iNumOfBckupFiles.ToString());
          _mLog.Write('D', "Num Log Files: " + _iNumLogFiles.ToString());
          _mLog.Write('D', "DNS Check: " + _strDnsCheck);
          _mLog.Write('D', "Upload URL: " + _strUploadURL);
          _mLog.Write('D', "Business Unit: " + _strBusinessUnit);
          _mLog.Write('D', "Proxy Needed: " + _strProxyNeeded);
          _mLog.Write('D', "Proxy Server Name: " + _strProxyServerName);
          _mLog.Write('D', "Proxy Allow Redirect: " + _strProxyAllowRedirect);
          _mLog.Write('D', "Proxy Authentication Required: " + _strProxyAuthenticationRequired);
          _mLog.Write('D', "Application Directory: " + _strAppDir);
          _mLog.Write('D', "******************");
        }

      }



  }//End Class

}//End Namespace
