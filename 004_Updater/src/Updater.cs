/*
 * Keeps a fixed table mapping each source version from "1.7" through "1.13" to target "1.14", all
 * handled by the Update1_7To1_01 worker, and runs the matching worker on request. DoUpdate goes
 * through CheckUpdatesManaged, which fills the table through DoInitialization on first use.
 * FindWorker then returns the first matching type, which is created and run.
 */
using System;
using System.Collections.Generic;
using GARTATRO.LDSlim.Utils;
using Updater.Updates;

namespace Updater
{
    public class Updater : BaseUpdater
    {
        protected override void DoInitialization()
        {
            this._updates = new List<AppUpdateFromTooArgs>();
            _updates.Add(new AppUpdateFromTooArgs("1.7", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.8", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.9", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.10", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.11", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.12", "1.14", typeof(Update1_7To1_01)));
            _updates.Add(new AppUpdateFromTooArgs("1.13", "1.14", typeof(Update1_7To1_01)));
        }
        public override bool DoUpdate(string FromVersion, string ToVersion)
        {
            // Versions compare by exact string equality, so "1.7" matches but "1.07" does not; an
            // unlisted pair returns false without creating a worker.
            if (this.CheckUpdatesManaged(FromVersion, ToVersion))
            {
                Type worker = this.FindWorker(FromVersion, ToVersion);
                // Needs a public parameterless constructor, and the cast throws unless the
                // registered type implements IUpdateWorker.
                IUpdateWorker work = (IUpdateWorker)Activator.CreateInstance(worker);
                return work.DoUpdate();
            }
            return false;
        }
    }
}
