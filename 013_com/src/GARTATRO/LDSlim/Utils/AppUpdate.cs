namespace GARTATRO.LDSlim.Utils
{
	using System;
	using System.Linq;

	/// <summary>
	/// This interface is used to allow accumulative patching of the product version.
	/// The design works by classes defining the from and to version,
	/// And the exceutable type supporting the worker for the update
	/// all the actual work resides in the separate class IUpdateWorker
	/// </summary>
	public interface IAppUpdate
	{
		bool CheckUpdatesManaged(string FromVersion, string ToVersion);

		bool DoUpdate(string FromVersion, string ToVersion);
	}
	
	public class AppUpdateFromTooArgs
	{
		public string FromVersion;
		public string ToVersion;
		public Type UpdateWorker;

		public AppUpdateFromTooArgs(string fromVersion, string toVersion, Type updateType)
		{
			FromVersion = fromVersion;
			ToVersion = toVersion;
			UpdateWorker = updateType;
		}
	}


	public interface IUpdateWorker
	{
		bool DoUpdate();
	}
	
}
