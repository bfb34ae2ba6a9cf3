/*
 * Appends timestamped text lines to a log file, by default Application.log inside LogFolder. The
 * public LogError, LogCategory and LogTiming methods compare the current level against their own
 * level, add a prefix to the message and pass it to Log. Log keeps one shared StreamWriter open on
 * the last path used and reopens it when a different path arrives. ManageLogFile must be called
 * separately. It keeps only the tail of an oversized file and closes the shared writer first, so
 * the next Log call reopens the file.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;

namespace GARTATRO.Common.Util.Logger
{
    public static class Logger
    {
    #region Public Interface

        /// <summary>
        /// CreateCategoryMsg cuts or pads every category to this width.
        /// </summary>
        private static readonly int MAXCATEGORYLENGTH = 20;
        private static string _logFile = "Application.log";
        private static ELogLevel _logLevel = ELogLevel.ALL;

        #region Properties

        /// <summary>
        /// This writer is shared by all Log calls and stays open between them. A null value means
        /// it is closed and the next Log call opens it.
        /// </summary>
        private static StreamWriter logStream;
        /// <summary>
        /// Holds the path logStream was opened on. Log compares it with the requested path to
        /// decide whether to reopen.
        /// </summary>
        private static string logStreamFile;

        #region public static ELogLevel LogLevel
        public static ELogLevel LogLevel
        {
            get { return _logLevel; }
            set { _logLevel = value; }
        }
        #endregion

        #region public static string LogFileName
        public static string LogFileName
        {
            get { return _logFile; }
            set { _logFile = value; }
        }
        #endregion

        #region internal static int _maxSize = (2 << 20);
        /// <summary>
        /// 2 &lt;&lt; 20 is 2,097,152 bytes. ManageLogFile truncates only files larger than this.
        /// </summary>
        internal static int _maxSize = (2 << 20);
        #endregion

        #region internal static long _TruncateOffset = 262144;
        /// <summary>
        /// This is 262,144 bytes. A truncated file keeps _maxSize minus this, 1,835,008 bytes.
        /// </summary>
        internal static long _TruncateOffset = 262144;
        #endregion

        #region private static string _logFolder;
        private static string _logFolder;
        #endregion	// PRIVATE VARIABLES

        #region public static string LogFolder
        public static string LogFolder
        {
            // Use the Executing assembly if the log folder was not set
            // Otherwise use the folder given

            get
            {
                // With no folder set, the folder of the executing assembly is used. CodeBase is a
                // URI, so it goes through Uri.LocalPath to become a file path.
                if (_logFolder == null || _logFolder.Length < 1)
                {
                    return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                }
                else
                    return _logFolder;
            }

            set
            {
                _logFolder = value;
                // Only a non-empty value creates the directory. Null or empty makes the getter
                // fall back to the assembly folder.
                if (_logFolder != null && _logFolder.Length > 0)
                {
                    if (!Directory.Exists(_logFolder))
                        Directory.CreateDirectory(_logFolder);
                }
            }
        }
        #endregion	// PUBLIC PROPERTIES
        #endregion

        #region TRUNCATE LOG FILES

        #region public static void ManageLogFile(string logFile)
        public static void ManageLogFile(string logFile)
        {
            if (File.Exists(logFile))
            {
                FileInfo fi = new FileInfo(logFile);
                if (fi.Length > _maxSize)
                {//need to truncate file
                    //CLOSE the open log, the next message opens it again
                    CloseLog();

                    //GET log file contents
                    FileStream fsSource = File.OpenRead(logFile);
                    FileStream fsDestination = File.OpenWrite(logFile + ".tmp");
                    // The seek keeps the newest bytes. For a 3,000,000-byte file it seeks to
                    // 3,000,000 - 2,097,152 + 262,144 = 1,164,992 and reads 1,835,008 bytes, which
                    // reach exactly to the end. The first kept line may start mid-line.
                    fsSource.Seek((fsSource.Length - _maxSize) + _TruncateOffset, SeekOrigin.Begin);
                    byte[] buffer = new byte[_maxSize - _TruncateOffset];
                    fsSource.Read(buffer, 0, buffer.Length);

                    //WRITE contents in temporary log file
                    fsDestination.Write(buffer, 0, buffer.Length);
                    // Both streams are closed before Delete and Move, because open handles on
                    // these files would block those calls.
                    fsDestination.Flush();
                    fsDestination.Close();
                    fsSource.Close();
                    //DELETE original log file
                    File.Delete(logFile);
                    //RENAME temporary file to original log file name
                    File.Move(logFile + ".tmp", logFile);
                }
            }
        }
        #endregion

        #region public static void ManageLogFile()
        public static void ManageLogFile()
        {
            // Builds the same default path that Log(string) writes to.
            ManageLogFile(Path.Combine(LogFolder, _logFile));
        }
        #endregion
        #endregion

        #region public static void LogError(Exception ex)
        //Error
        public static void LogError(Exception ex)
        {
            // The level check happens in LogError(string), which this delegates to.
            LogError(ex.Message + " : " + ex.StackTrace);
        }
        #endregion

        #region public static void LogError(string message)
        public static void LogError(string message)
        {
            // The level comparisons rely on the enum order None < Error < Category < Timing < ALL.
            // A method writes when the current level is at or above its own, so ALL writes
            // everything, while None and unknown write nothing.
            if (_logLevel >= ELogLevel.Error)
                Log("*** " + message);
        }
        #endregion

        #region public static void LogError(string message, string logfile)
        public static void LogError(string message, string logfile)
        {
            if (_logLevel >= ELogLevel.Error)
                Log("*** " + message, logfile);
        }
        #endregion

        #region private static string CreateTimingMsg(string message, string category, TimeSpan difference)
        /// <summary>
        /// For 12.5 ms, message "Load" and category "DB", the result is "[DB" plus 18 spaces, then
        /// "] 12.5 Milliseconds. Load". A zero or negative duration leaves out the timing part.
        /// </summary>
        private static string CreateTimingMsg(string message, string category, TimeSpan difference)
        {
            string msg = "";

            double timingAmt = difference.TotalMilliseconds;

            if (timingAmt > 0)
            {
                msg = timingAmt.ToString();
                msg += " Milliseconds. ";
            }

            msg += message;
            msg = CreateCategoryMsg(msg, category);

            return msg;
        }
        #endregion

        #region public static void LogTiming(string message, string category, TimeSpan difference)
        public static void LogTiming(string message, string category, TimeSpan difference)
        {
            if (_logLevel >= ELogLevel.Timing)
            {
                Log(CreateTimingMsg(message, category, difference));
            }

        }
        #endregion

        #region public static void LogTiming(string message, string category, string logFile, TimeSpan difference)
        public static void LogTiming(string message, string category, string logFile, TimeSpan difference)
        {
            if (_logLevel >= ELogLevel.Timing)
            {
                Log(CreateTimingMsg(message, category, difference), logFile);
            }
        }

        #endregion

        #region private static string CreateCategoryMsg(string message, string category)
        /// <summary>
        /// A category longer than 20 characters is cut to 19 and then padded to 20, so the
        /// bracketed field is always 20 characters wide. For example, a 25-character category keeps
        /// its first 19 characters plus one space.
        /// </summary>
        private static string CreateCategoryMsg(string message, string category)
        {
            string msg;
            string trimmedCategory = category;

            // If the trimmed category length is > than what is allowed.. trim it
            if (trimmedCategory.Length > MAXCATEGORYLENGTH)
                trimmedCategory = trimmedCategory.Substring(0, MAXCATEGORYLENGTH - 1);

            // if the trimmed category Length is < what is allowed.. pad it
            if (trimmedCategory.Length < MAXCATEGORYLENGTH)
                trimmedCategory = trimmedCategory.PadRight(MAXCATEGORYLENGTH);

            // create the log message
            msg = "[" + trimmedCategory + "] " + message;

            return msg;
        }
        #endregion

        #region public static void LogCategory(string message, string category)
        public static void LogCategory(string message, string category)
        {
            if (_logLevel >= ELogLevel.Category)
            {
                Log(CreateCategoryMsg(message, category));
            }
        }
        #endregion

        #region public static void LogCategory(string message, string category, string logFile)
        public static void LogCategory(string message, string category, string logFile)
        {
            if (_logLevel >= ELogLevel.Category)
            {
                Log(CreateCategoryMsg(message, category), logFile);
            }
        }

        #endregion

        #region private static void Log(string message, string logFile)
        /// <summary>
        /// Opening in Append mode creates the file if it is missing. FileShare.ReadWrite lets other
        /// processes read the file while this writer holds it open.
        /// </summary>
        private static void Log(string message, string logFile)
        {
            //Log file may not always exist, this procedure will make sure
            //it is created at the given path/file. If the log file already exists
            //it will just append to the end
            FileStream fstream;


            //  try to open the stream
            try
            {

                // if the stream is open on another file.. close it
                if (logStream != null && logStreamFile != logFile)
                    CloseLog();

                // if the stream is not open.. open it
                if (logStream == null)
                {
                    // Open for writing, file may exist we're just appending it.
                    // ACCESS is Write only
                    // allow Read or Write Sharing
                    fstream = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    logStream = new StreamWriter(fstream);
                    logStreamFile = logFile;
                }

                // if still null - could not get a handle
                if (logStream == null)
                {
                    return;
                }

            }
            catch (IOException )
            {
                // An IOException while opening drops the message silently. Other exceptions are
                // not caught and reach the caller.
                return;
            }

            StringBuilder strbLogText = new StringBuilder();

            // The separator line is written once per process, into whichever file is logged to
            // first.
            if (firstTime)
            {
                logStream.WriteLine("=====================================================================================");
                firstTime = false;
            }

            // Each line starts with "[", then the year, the zero-padded month and day, "|", the
            // time as HH:mm:ss and "] ". The message follows.
            strbLogText.Append("[");
            strbLogText.Append(DateTime.Now.Year.ToString());
            strbLogText.Append(DateTime.Now.Month.ToString().PadLeft(2, '0'));
            strbLogText.Append(DateTime.Now.Day.ToString().PadLeft(2, '0'));
            strbLogText.Append("|");
            strbLogText.Append(DateTime.Now.ToString(@"HH\:mm\:ss"));
            strbLogText.Append("] ");
            strbLogText.Append(message);

            logStream.WriteLine(strbLogText.ToString());

            // Flushing after every line puts the entry on disk even though the writer stays open.
            logStream.Flush();
        }
        #endregion

        #region private static void Log(string message)
        private static void Log(string message)
        {
            Log(message, Path.Combine(LogFolder, _logFile));
        }
        #endregion

        #region public static void CloseLog()
        /// <summary>
        /// Setting logStream to null makes the next Log call reopen the file. logStreamFile is left
        /// unchanged, which does no harm because Log checks for null first.
        /// </summary>
        public static void CloseLog()
        {
            if (logStream != null)
                logStream.Close();

            logStream = null;
        }
        #endregion
        #endregion

        #region ENUMERATED TYPES

        #region public enum ELogLevel
        /// <summary>
        /// The numeric order of these values is what the &gt;= level checks compare. Reordering
        /// them would change which messages get written.
        /// </summary>
        public enum ELogLevel
        {
            unknown = -1,
            None = 0,
            Error,
            Category,
            Timing,
            ALL
        }
        #endregion

        #endregion EnumeratedTypes

        #region PRIVATE VARIABLES

        /// <summary>
        /// Cleared after the first separator is written. CloseLog does not reset it, so the
        /// separator is not repeated after a reopen.
        /// </summary>
        private static bool firstTime = true;

        #endregion //PRIVATE VARIABLES

    }//class
}//NameSpace
