/*
 * Wraps native pen calls for data transfers, refreshing pen info, session and notebook commands,
 * and reading crash data. GetChangeList and GetPenData start an asynchronous native transfer. Each
 * then blocks on a per-pen AutoResetEvent until the PenThreadExit handler records that pen's exit
 * info and signals the event. Each then judges success from the recorded exit info. The two static
 * dictionaries are shared by those methods and the handler, all under the same lock. The session
 * and notebook methods send text commands through LspCommandCaller and parse or check the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARTATRO.Common.Util.Logger;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
    public class PenData
    {
        #region DELEGATES

        #endregion

        #region EVENTS

        #endregion

        #region Methods


        /// <summary>
        /// Gets the change list from the pen
        /// </summary>
        public static bool GetChangeList(PenHandle penHandle, ref UInt64 time, string destinationFile)
        {
            bool success = false;
            try
            {
                lock (_penletTransferCompleteEventList)
                {
                    // Dictionary.Add throws if this pen already has a registered transfer, so only
                    // one transfer per pen can be in flight.
                    _penletTransferCompleteEventList.Add((int)penHandle, new AutoResetEvent(false));
                }

                // Subscribing before starting the transfer means an exit event raised right after
                // the native call is not missed.
                PenConnection.CreateInstance().PenThreadExit += new PenConnection.PenThreadExitHandler(PenData_PenThreadExit);
                // time is passed by reference, so the caller sees whatever value the native call
                // writes back.
                success = Interop.PenData.GetChangeList(penHandle, ref time, destinationFile);

                if (success)
                {
                    // This wait has no timeout; it returns only once the handler signals this
                    // pen's event.
                    _penletTransferCompleteEventList[(int)penHandle].WaitOne();
                }
                else
                {
                    Logger.LogCategory("Error occured in call to GetChangeList:" + success + " , aborting.", "PULSE");
                    return false;
                }

                // Success requires both that the handler recorded exit info for this pen and that
                // it reports PA_EXIT_SUCCESS.
                if (_penThreadExitInfoList.ContainsKey(penHandle) && _penThreadExitInfoList[penHandle].penActionExit == PulsePenConnection.PenActionExitTypes.PA_EXIT_SUCCESS)
                {
                    return true;
                }
                else
                {
                    Logger.LogCategory("GetChangeList failed with exit code: " + _penThreadExitInfoList[penHandle].penActionExit.ToString("G"), "PULSE");
                    return false;
                }
            }
            finally
            {
                // Removing a freshly created delegate works because delegate removal matches on
                // method and target, not on the instance.
                PenConnection.CreateInstance().PenThreadExit -= new PenConnection.PenThreadExitHandler(PenData_PenThreadExit);

                // Cleanup runs even when the native call failed, which lets the next transfer on
                // this pen register its event again.
                lock (_penletTransferCompleteEventList)
                {
                    if (_penThreadExitInfoList.ContainsKey(penHandle))
                    {
                        _penThreadExitInfoList.Remove(penHandle);
                    }

                    if (_penletTransferCompleteEventList.ContainsKey((int)penHandle))
                    {
                        _penletTransferCompleteEventList[(int)penHandle].Close();
                        _penletTransferCompleteEventList.Remove((int)penHandle);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same register, start, wait and check sequence as GetChangeList, but for a
        /// named penlet class.
        /// </summary>
        public static bool GetPenData(PenHandle penHandle, string penletClassName, ref UInt64 time, string destinationFile)
        {
            bool success = false;
            try
            {
                lock (_penletTransferCompleteEventList)
                {
                    _penletTransferCompleteEventList.Add((int)penHandle, new AutoResetEvent(false));
                }

                PenConnection.CreateInstance().PenThreadExit += new PenConnection.PenThreadExitHandler(PenData_PenThreadExit);
                success = Interop.PenData.GetPenData(penHandle, penletClassName, ref time, destinationFile);

                if (success)
                {
                    _penletTransferCompleteEventList[(int)penHandle].WaitOne();
                }
                else
                {
                    Logger.LogCategory("Error occured in call to pcGetPenData:" + success + " , aborting.", "PULSE");
                    return false;
                }

                if (_penThreadExitInfoList.ContainsKey(penHandle) && _penThreadExitInfoList[penHandle].penActionExit == PulsePenConnection.PenActionExitTypes.PA_EXIT_SUCCESS)
                {
                    return true;
                }
                else
                {
                    Logger.LogCategory("GetPenData failed with exit code: " + _penThreadExitInfoList[penHandle].penActionExit.ToString("G"), "PULSE");
                    return false;
                }
            }
            finally
            {
                PenConnection.CreateInstance().PenThreadExit -= new PenConnection.PenThreadExitHandler(PenData_PenThreadExit);

                lock (_penletTransferCompleteEventList)
                {
                    if (_penThreadExitInfoList.ContainsKey(penHandle))
                    {
                        _penThreadExitInfoList.Remove(penHandle);
                    }

                    if (_penletTransferCompleteEventList.ContainsKey((int)penHandle))
                    {
                        _penletTransferCompleteEventList[(int)penHandle].Close();
                        _penletTransferCompleteEventList.Remove((int)penHandle);
                    }
                }
            }
        }


        /// <summary>
        /// Updates the provided pen with the current pendata.
        /// </summary>
        public static bool UpdatePenData(HardwarePen pen, bool updatePenletInfo)
        {
            if (null != pen)
            {
                // Fresh info is copied into the existing object, so callers holding that reference
                // see the update; a null pen or a null result returns false.
                HardwarePen newPen = Interop.PenInfo.GetPenInfo(pen.PenHandle, updatePenletInfo);

                if (null != newPen)
                {
                    pen.CopyFrom(newPen);
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs for every pen thread exit that PenConnection raises while subscribed, but acts only
        /// on handles that have a waiting transfer; only the first exit info per wait is kept.
        /// </summary>
        private static void PenData_PenThreadExit(PulsePenConnection.PenEventCallbackInfo eventInfo)
        {
            lock (_penletTransferCompleteEventList)
            {
                if (_penletTransferCompleteEventList.ContainsKey((int)eventInfo.penHandle))
                {
                    if (!_penThreadExitInfoList.ContainsKey(eventInfo.penHandle))
                    {
                        _penThreadExitInfoList.Add(eventInfo.penHandle, eventInfo);
                    }

                    Logger.LogCategory("PEN ACTION:" + eventInfo.penAction + " EXITACTION:" + eventInfo.penActionExit, "PULSE");

                    _penletTransferCompleteEventList[(int)eventInfo.penHandle].Set();
                }
            }
        }

        #endregion

        #region fields

        /// <summary>
        /// Events are keyed by the handle cast to int, while the exit info uses PenHandle itself as
        /// the key.
        /// </summary>
        private static Dictionary<int, AutoResetEvent> _penletTransferCompleteEventList = new Dictionary<int, AutoResetEvent>();
        private static Dictionary<PenHandle, PulsePenConnection.PenEventCallbackInfo> _penThreadExitInfoList = new Dictionary<PenHandle, PulsePenConnection.PenEventCallbackInfo>();

        #endregion
        #region librosFixes
        /// <summary>
        /// Sends two commands in order and stops at the first failure. The first goes to a fixed
        /// application name; the second goes to the notebook GUID used as the application name. For
        /// example, leaveSessions true with GUID G gives
        /// "retire?docId=G?copy=0?deleteSession=false".
        /// </summary>
        public static bool RetireNotebook(PenHandle penHandle, String notebookGUID, String notebookName, bool leaveSessions) {
            Logger.LogCategory("RetireNotebook Called cmd: retire", "PenData");
            String lspCommand;
            if (leaveSessions) {
                lspCommand = "retire?docId=" + notebookGUID + "?copy=0?deleteSession=false";
            } else {
                lspCommand = "retire?docId=" + notebookGUID + "?copy=0?deleteSession=true";
            }
            if (!LspCommandCaller.SendCommand(penHandle, "Paper Replay", lspCommand)) {
                Logger.LogCategory("RetireNotebook cmd: (Paper Replay) " + lspCommand + " FAILED", "PenData");
                return false;
            }
           
            lspCommand = "retire";
            if (!LspCommandCaller.SendCommand(penHandle, notebookGUID, lspCommand)) {
                Logger.LogCategory("RetireNotebook cmd: (" + notebookName + ") retire FAILED", "PenData");
                return false;
            }
            Logger.LogCategory("RetireNotebook Call SUCCEEDED", "PenData");
            return true;
        }

        public static List<String> ListSessions(PenHandle penHandle) {
            Logger.LogCategory("ListSessions Called", "PenData");
            String returnString;
            if (LspCommandCaller.SendCommand(penHandle, "Paper Replay", "listSessions", out returnString)) {
                // The empty check runs before the tags are stripped, so a reply of
                // "<sessions></sessions>" yields an empty list, not null.
                if (!String.IsNullOrEmpty(returnString)) {
                    returnString = returnString.Trim();
                    returnString = returnString.Replace("</sessions>", "");
                    returnString = returnString.Replace("<sessions>", "");
                    // For example, "<sessions>a,,b</sessions>" becomes "a,,b", which splits to
                    // ["a","b"] because empty entries are dropped.
                    String[] sesArray = returnString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<String> sessions = new List<string>(sesArray);
                    Logger.LogCategory("ListSessions Call SUCCEEDED Returned " + sessions.Count.ToString() + " sessions", "PenData");
                    return sessions;
                }
            }
            // A failed command and a null or empty reply both return null, not an empty list.
            Logger.LogCategory("ListSessions FAILED", "PenData");
            return null;
        }
        public static bool IsSessionOnPen(PenHandle penHandle, String session) {
            List<String> sessions = ListSessions(penHandle);
            // A null list counts as not on the pen; the match is an exact, case-sensitive string
            // comparison.
            return (sessions != null && sessions.Contains(session));
        }

        public static bool DeleteSession(PenHandle penHandle, String session) {
            String lspCommand = "deleteSession?sessionId=" + session;
            Logger.LogCategory("DeleteSession Called cmd: " + lspCommand, "PenData");
            if (LspCommandCaller.SendCommand(penHandle, "Paper Replay", lspCommand)) {
                Logger.LogCategory("DeleteSession Call SUCCEEDED", "PenData");
                return true;
            } 
            Logger.LogCategory("DeleteSession FAILED", "PenData");
            return false;
        }

        /// <summary>
        /// The same property number is read to check for crash data and later cleared by setting it
        /// to null.
        /// </summary>
        public static bool SavePenCrashData(PenHandle penHandle, string path) {
            string crashData = null;
            if (!Interop.PenData.GetPenProperty(penHandle, 32769, ref crashData)) {
                Logger.LogCategory(@"SavePenCrashData FAILED at GetPenProperty", "PenData");
                return false;
            }
            // An empty value means there is nothing to save, so this returns false without
            // touching the path.
            if (String.IsNullOrEmpty(crashData)) {
                Logger.LogCategory(@"SavePenCrashData returned no crash data available", "PenData");
                return false;
            }
            if (!Interop.PenData.GetDebugRamList(penHandle, path)) {
                Logger.LogCategory(@"SavePenCrashData FAILED at GetDebugRamList", "PenData");
                return false;
            }
            // The property is cleared only after the debug RAM list has been written, so a failed
            // save leaves the crash data on the pen.
            if (!Interop.PenData.SetPenProperty(penHandle, 32769, null)) {
                Logger.LogCategory(@"SavePenCrashData FAILED at SetPenProperty", "PenData");
                return false;
            }
            Logger.LogCategory(@"SavePenCrashData returned crash data -> " + path, "PenData");
            return true;
        }
        #endregion
    }

}
