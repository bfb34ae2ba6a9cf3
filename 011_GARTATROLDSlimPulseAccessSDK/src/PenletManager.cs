using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GARTATRO.Common.Util.Logger;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
    public class PenletManager
    {
        #region DELEGATES

        /// <summary>
        /// Occurs when a penlet upload to pen is started.
        /// </summary>
        public delegate void PenletUploadStartHandler(int transferSize);
        /// <summary>
        /// Occurs when a packet has been sent to pen.
        /// </summary>
        public delegate void PenletUploadStatusHandler(int bytesTransfered);
        /// <summary>
        /// Occurs when the process of installing a penlet has been finalized.
        /// </summary>
        public delegate void PenletInstallCompleteEvent(string PenSerial, string penletPath);

        #endregion

        #region EVENTS

        /// <summary>
        /// Occurs when a penlet upload to pen is started.
        /// </summary>
        public static event PenletUploadStartHandler PenletUploadStarted;
        /// <summary>
        /// Occurs when a packet has been sent to pen.
        /// </summary>
        public static event PenletUploadStatusHandler PenletUploadStatus;
        /// <summary>
        /// Occurs when the process of installing a penlet has been finalized.
        /// </summary>
        public static event PenletInstallCompleteEvent PenletInstallComplete;

        #endregion

        #region Ctors

        private PenletManager() { }

        #endregion

        #region Methods


        /// <summary>
        /// Returns the penlet with the specified file name if it is installed on the pen, otherwise returns null.
        /// </summary>
        private static HardwarePenlet GetPenletByFileName(HardwarePen hwPen, string FileName)
        {
            if (hwPen.Penlets == null)
            {
                return null;
            }

            foreach (HardwarePenlet hp in hwPen.Penlets)
            {
                // the dll does not return just the penlet file name, so the precise name is not possible
                if (hp.FullPath.Contains(Path.GetFileName(FileName)))
                {
                    return hp;
                }
            }

            return null;
        }


        /// <summary>
        /// Returns the penlet with the unique id supplied if it is installed on the pen, otherwise returns null.
        /// </summary>
        private static HardwarePenlet GetPenletByUniqueName(HardwarePen hwPen, string uniqueName)
        {
            if (hwPen.Penlets == null)
            {
                return null;
            }

            foreach (HardwarePenlet hp in hwPen.Penlets)
            {
                if (string.Compare(hp.UniqueID, uniqueName, true) == 0)
                {
                    return hp;
                }
            }

            return null;
        }


        /// <summary>
        /// Installs the provided penlet onto the provided pen. Returns true if the operation is successful.
        /// </summary>
        public static bool InstallPenlet(HardwarePen hwPen, string penletPath)
        {
            return InstallPenlet(hwPen, penletPath, true);
        }
        /// <summary>
        /// Installs the provided penlet onto the provided pen. Returns true if the operation is successful.
        /// </summary>
        public static bool InstallPenlet(HardwarePen hwPen, string penletPath, bool updatePendata)
        {
            PulsePenConnection.PenActionExitTypes penExitType;
            HardwarePenlet hwPenlet = null;

            try
            {
                // subscribe to pen thread calls
                PenConnection.CreateInstance().PenThreadEnter += new PenConnection.PenThreadEnterHandler(PenletManager_PenThreadEnter);
                PenConnection.CreateInstance().PenThreadStatus += new PenConnection.PenThreadStatusHandler(PenletManager_PenThreadStatus);
                PenConnection.CreateInstance().PenThreadExit += new PenConnection.PenThreadExitHandler(PenletManager_PenThreadExit);

                lock (_penletInstallCompleteEventList)
                {
                    _penletInstallCompleteEventList.Add(hwPen.PenHandle, new AutoResetEvent(false));
                }

                // start install penlet
                if (PulseNativeAPI.pcInstallPenlet(hwPen.PenHandle, penletPath, 0) != 0)
                {
                    return false;
                }

                // wait for the install to complete
                _penletInstallCompleteEventList[hwPen.PenHandle].WaitOne();

                // if there was a problem, return false
                penExitType = _penletInstallCompleteThreadExitInfo[hwPen.PenHandle];
                if (penExitType != PulsePenConnection.PenActionExitTypes.PA_EXIT_SUCCESS)
                {
                    return false;
                }

                // do we update pendata with new penlets?
                if (updatePendata)
                {
                    // update the pen data
                    if (!PenData.UpdatePenData(hwPen, true))
                    {
                        return false;
                    }

                    // check pendata to verify the new penlet
                    hwPenlet = GetPenletByFileName(hwPen, penletPath);
                    if (null == hwPenlet)
                    {
                        Logger.LogCategory("PULSE ERROR - Pulse not reporting penlet as installed", "PENLET MANAGER");
                    }
                }

                if (null != PenletManager.PenletInstallComplete)
                {
                    PenletManager.PenletInstallComplete(hwPen.PenID.ToString(), penletPath);
                }
                return true;
            }
            finally
            {
                // unsubscribe to pen thread calls
                PenConnection.CreateInstance().PenThreadEnter -= new PenConnection.PenThreadEnterHandler(PenletManager_PenThreadEnter);
                PenConnection.CreateInstance().PenThreadStatus -= new PenConnection.PenThreadStatusHandler(PenletManager_PenThreadStatus);
                PenConnection.CreateInstance().PenThreadExit -= new PenConnection.PenThreadExitHandler(PenletManager_PenThreadExit);

                lock (_penletInstallCompleteThreadExitInfo)
                lock (_penletInstallCompleteEventList)
                {
                    _penletInstallCompleteEventList.Remove(hwPen.PenHandle);
                    _penletInstallCompleteThreadExitInfo.Remove(hwPen.PenHandle);
                }
            }
            
        }



        /// <summary>
        /// Uninstalls penlet from the provided pen. Returns true if the operation is successful.
        /// </summary>
        public static bool UninstallPenlet(HardwarePen hwPen, string penletUniqueName)
        {
            return UninstallPenlet(hwPen, penletUniqueName, true);
        }
        /// <summary>
        /// Uninstalls penlet from the provided pen. Returns true if the operation is successful.
        /// </summary>
        public static bool UninstallPenlet(HardwarePen hwPen, string penletUniqueName, bool updatePendata)
        {
            HardwarePenlet hwPenlet = null;

            // verify the penlet is currently installed
            if (hwPen.Penlets == null && !PenData.UpdatePenData(hwPen, true))
            {
                return false;
            }
            hwPenlet = GetPenletByUniqueName(hwPen, penletUniqueName);
            if (null == hwPenlet)
            {
                return true;
            }

            MarshalledPenletData penletInfo;
            PulsePenConnection.PenActionExitTypes penExitType;

            try
            {
                // subscribe to pen thread calls
                PenConnection.CreateInstance().PenThreadEnter += new PenConnection.PenThreadEnterHandler(PenletManager_PenThreadEnter);
                PenConnection.CreateInstance().PenThreadExit += new PenConnection.PenThreadExitHandler(PenletManager_UninstallPenlet_PenThreadExit);

                lock (_penletUninstallCompleteEventList)
                {
                    _penletUninstallCompleteEventList.Add(hwPen.PenHandle, new AutoResetEvent(false));
                }

                penletInfo = new MarshalledPenletData();
                penletInfo.ClassName = hwPenlet.UniqueID;
                penletInfo.PenletName = hwPenlet.PenletName;

                // uninstall the penlet
                try
                {
                    if (PulseNativeAPI.pcUninstallPenlet(hwPen.PenHandle, penletInfo) != 0)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    return false;
                }

                // wait for the uninstall to complete
                _penletUninstallCompleteEventList[hwPen.PenHandle].WaitOne();

                // if there was a problem, return false
                penExitType = _penletUninstallCompleteThreadExitInfo[hwPen.PenHandle];
                if (penExitType != PulsePenConnection.PenActionExitTypes.PA_EXIT_SUCCESS)
                {
                    return false;
                }

                // do we update pendata with new penlets?
                if (updatePendata)
                {
                    // update the pen data
                    if (!PenData.UpdatePenData(hwPen, true))
                    {
                        return false;
                    }

                    // check pendata to verify the penlet was removed
                    hwPenlet = GetPenletByUniqueName(hwPen, penletUniqueName);
                    if (null != hwPenlet)
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                // unsubscribe to pen thread calls
                PenConnection.CreateInstance().PenThreadEnter -= new PenConnection.PenThreadEnterHandler(PenletManager_PenThreadEnter);
                PenConnection.CreateInstance().PenThreadExit -= new PenConnection.PenThreadExitHandler(PenletManager_UninstallPenlet_PenThreadExit);

                lock (_penletUninstallCompleteThreadExitInfo)
                lock (_penletUninstallCompleteEventList)
                {
                    _penletUninstallCompleteEventList.Remove(hwPen.PenHandle);
                    _penletUninstallCompleteThreadExitInfo.Remove(hwPen.PenHandle);
                }
            }
        }

        #endregion

        #region Event Handlers

        private static void PenletManager_PenThreadEnter(int transferSize)
        {
            PenletUploadStartHandler handler = PenletManager.PenletUploadStarted;
            if (null != handler)
            {
                handler(transferSize);
            }
        }
        private static void PenletManager_PenThreadStatus(int bytesTransfered)
        {
            PenletUploadStatusHandler handler = PenletManager.PenletUploadStatus;
            if (null != handler)
            {
                handler(bytesTransfered);
            }
        }
        private static void PenletManager_PenThreadExit(PulsePenConnection.PenEventCallbackInfo eventInfo)
        {
            lock (_penletInstallCompleteThreadExitInfo)
            {
                if (eventInfo.penAction == PulsePenConnection.PenActionTypes.PA_INSTALL_PENLET)
                {
                    if (!_penletInstallCompleteThreadExitInfo.ContainsKey(eventInfo.penHandle))
                    {
                        _penletInstallCompleteThreadExitInfo.Add(eventInfo.penHandle, eventInfo.penActionExit);
                    }

                    lock (_penletInstallCompleteEventList)
                    {
                        if (_penletInstallCompleteEventList.ContainsKey(eventInfo.penHandle))
                        {
                            _penletInstallCompleteEventList[eventInfo.penHandle].Set();
                        }
                    }
                }
            }
        }
        private static void PenletManager_UninstallPenlet_PenThreadExit(PulsePenConnection.PenEventCallbackInfo eventInfo)
        {
            lock (_penletUninstallCompleteThreadExitInfo)
            {
                if (eventInfo.penAction == PulsePenConnection.PenActionTypes.PA_REFLASH_PEN)
                {
                    if (!_penletUninstallCompleteThreadExitInfo.ContainsKey(eventInfo.penHandle))
                    {
                        _penletUninstallCompleteThreadExitInfo.Add(eventInfo.penHandle, eventInfo.penActionExit);
                    }

                    lock (_penletUninstallCompleteEventList)
                    {
                        if (_penletUninstallCompleteEventList.ContainsKey(eventInfo.penHandle))
                        {
                            _penletUninstallCompleteEventList[eventInfo.penHandle].Set();
                        }
                    }
                }
            }
        }

        #endregion

        #region fields

        private static Dictionary<PenHandle, AutoResetEvent> _penletInstallCompleteEventList = new Dictionary<PenHandle, AutoResetEvent>();
        private static Dictionary<PenHandle, PulsePenConnection.PenActionExitTypes> _penletInstallCompleteThreadExitInfo = new Dictionary<PenHandle, PulsePenConnection.PenActionExitTypes>();

        private static Dictionary<PenHandle, AutoResetEvent> _penletUninstallCompleteEventList = new Dictionary<PenHandle, AutoResetEvent>();
        private static Dictionary<PenHandle, PulsePenConnection.PenActionExitTypes> _penletUninstallCompleteThreadExitInfo = new Dictionary<PenHandle, PulsePenConnection.PenActionExitTypes>();

        #endregion
    }
}
