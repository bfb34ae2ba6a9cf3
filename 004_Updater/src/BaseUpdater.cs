using System;
using System.Collections.Generic;
using GARTATRO.LDSlim.Utils;

namespace Updater
{
    /// <summary>
    /// Abstract class that worker APP can use as basis
    /// - does all versions processing we need
    /// 
    /// Its better to do it this way than directly implement an interface
    /// as this make sure we maintain LS.LDSlim.Utils.IAppUpdate compatibility
    /// and it potentially can expand in the future
    /// </summary>
    public abstract class BaseUpdater : MarshalByRefObject, IAppUpdate
    {
        private bool _initialized = false;

        protected List<AppUpdateFromTooArgs> _updates;

        #region Hooks
        protected abstract void DoInitialization();
        #endregion

        #region Private methods
        /// <summary>
        /// Looks for FIRST worker for the specified update versions
        /// </summary>
        /// <param name="FromVersion"></param>
        /// <param name="ToVersion"></param>
        /// <returns></returns>
        protected Type FindWorker(string FromVersion, string ToVersion)
        {
            foreach (AppUpdateFromTooArgs update in _updates)
            {
                if (update.FromVersion.Equals(FromVersion) &&
                    update.ToVersion.Equals(ToVersion))
                {
                    return update.UpdateWorker;
                }
            }

            return null;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Checks if we know how to update Databases from FromVersion to ToVersion
        /// </summary>
        /// <param name="FromVersion"></param>
        /// <param name="ToVersion"></param>
        /// <returns></returns>
        public virtual bool CheckUpdatesManaged(string FromVersion, string ToVersion)
        {
            // Make sure we are initialized correctly - before we process
            if (!_initialized)
            {
                DoInitialization();
            }
            _initialized = true;

            if (_updates == null || _updates.Count < 1)
            {
                return false;
            }

            return FindWorker(FromVersion, ToVersion) != null;
        }
        #endregion

        #region IAppUpdate Members

        /// <summary>
        /// Implemented in each specific class - if update is possible
        /// </summary>
        /// <param name="FromVersion"></param>
        /// <param name="ToVersion"></param>
        /// <returns></returns>
        public abstract bool DoUpdate(string FromVersion, string ToVersion);

        #endregion
    }
}
