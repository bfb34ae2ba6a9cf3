/*
 * Sends a text command to a named application on a pen through the native LSPCommand call and
 * waits for the reply, which arrives through a callback. Only one call per pen handle runs at a
 * time. SendCommand polls a shared static list of in-flight instances and registers a new one only
 * when no instance holds the same handle. The registered instance issues the native call and waits
 * for its callback to signal an event. A finally block then removes the instance so the next
 * caller for that pen can go ahead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARTATRO.Common.Util.Logger;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
    //-----------------------------------------------------------------------------
    internal class LspCommandCaller
    {
        //-----------------------------------------------------------------------------
        internal static bool SendCommand(PenHandle penHandle, string appNameOrGuid, string command)
        {
            string returnString;
            // The reply is discarded, so this overload reports only whether the call succeeded.
            return SendCommand(penHandle, appNameOrGuid, command, out returnString);
        }
        //-----------------------------------------------------------------------------
        internal static bool SendCommand(PenHandle penHandle, string appNameOrGuid, string command, out string returnString)
        {
            returnString = null;
            LspCallInstance lspCallInstance = null;

            // 50 attempts with a 100 ms sleep give roughly 5 seconds for another call on the same
            // pen to finish; calls on different pens never wait for each other.
            for (int i = 0; i < 50; i++)
            {
                // The check and the add happen under one lock, so two threads for the same pen
                // cannot both register.
                lock (_lspCallInstances)
                {
                    bool exists = false;
                    foreach (LspCallInstance currentInstance in _lspCallInstances)
                    {
                        if (currentInstance.PenHandle == penHandle)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        lspCallInstance = new LspCallInstance(penHandle);
                        _lspCallInstances.Add(lspCallInstance);
                        break;
                    }
                }
                // The sleep sits outside the lock, so the running call can take the lock to remove
                // itself meanwhile.
                Thread.Sleep(100);
            }

            // A null instance here means every attempt found the pen busy.
            if (lspCallInstance == null)
            {
                Logger.LogCategory("SendCommand TIMED OUT (" + appNameOrGuid + ", " + command + ")", "LspCommandCaller");
                return false;
            }

            try
            {
                if (lspCallInstance.LspCall(appNameOrGuid, command, out returnString))
                {
                    return true;
                }
                Logger.LogCategory("SendCommand FAILED (" + appNameOrGuid + ", " + command + ")", "LspCommandCaller");
                return false;
            }
            finally
            {
                // The removal runs on success, on failure and on exception, so the pen's slot is
                // always freed.
                lock (_lspCallInstances)
                {
                    _lspCallInstances.Remove(lspCallInstance);
                }
            }
        }
        //-----------------------------------------------------------------------------
        private static List<LspCallInstance> _lspCallInstances = new List<LspCallInstance>();
        //-----------------------------------------------------------------------------
        private class LspCallInstance
        {
            //-----------------------------------------------------------------------------
            public LspCallInstance(PenHandle penHandle)
            {
                _penHandle = penHandle;
            }
            //-----------------------------------------------------------------------------
            public PenHandle PenHandle
            {
                get { return _penHandle; }
            }
            //-----------------------------------------------------------------------------
            private void LspCallback(String buffer, int size, IntPtr userData)
            {
                // userData is the pen handle passed as the last LSPCommand argument, cast back so
                // it can be compared.
                PenHandle penHandle = (PenHandle)userData.ToInt32();

                // Callbacks carrying another handle are ignored and do not release this wait.
                if (penHandle != _penHandle)
                {
                    return;
                }

                // The reply is stored before Set, so the waiting thread reads it only after it is
                // written.
                _lspCallReturnString = buffer;
                _lspCallFinishedEvent.Set();
            }
            //-----------------------------------------------------------------------------
            public bool LspCall(string appNameOrGuid, string command, out string returnString)
            {
                _lspCallFinishedEvent.Reset();

                int penHandleInt = (int)_penHandle;
                // If the native call reports false, the wait is skipped and the method returns
                // false with a null reply.
                if (Interop.PenData.LSPCommand(_penHandle, appNameOrGuid, command, LspCallback, (IntPtr)penHandleInt))
                {
                    // Twenty waits of 100 ms allow about 2 seconds for the callback before the
                    // call counts as failed.
                    for (var i = 0; i < 20; i++)
                    {
                        if (_lspCallFinishedEvent.WaitOne(100))
                        {
                            returnString = _lspCallReturnString;
                            return true;
                        }
                    }
                }
                returnString = null;
                return false;
            }

            private AutoResetEvent _lspCallFinishedEvent = new AutoResetEvent(false);
            private string _lspCallReturnString;
            private PenHandle _penHandle;
        }
    }
}
