/*
 * Resolves the application's folder paths and file extensions from enum values through one lazily
 * created Paths instance, which every static member creates on first use. Its constructor fixes
 * two roots: a user base folder inside Documents, and the folder holding the executing assembly.
 * Folder paths are combined on each call, so assigning MyQuabenorFolder moves every folder built
 * on the user base for later lookups, while executable-based folders stay where they are. Some
 * folders are built from others, as UpdateStagingArea is built from Updates.
 */
namespace com.Quabenor.LDSlim.Utils
{
	using System;
	using System.Reflection;
	using System.IO;

	public class Paths
	{
		public static string LOCAL_SESSIONS = "Sessions";

		public static string LOCAL_GRIDDATA = "grids";

		private static Paths _Instance;

		/// <summary>
		/// Reading or writing the base folder creates the shared instance first, so a value
		/// assigned before any other call replaces the Documents default.
		/// </summary>
		public static string MyQuabenorFolder
		{
			get
			{
				if(_Instance == null)
				{
					_Instance = new Paths();
				}
				return _Instance._myQuabenor;

			}

			set
			{
				if (_Instance == null)
				{
					_Instance = new Paths();
				}

				_Instance._myQuabenor = value;
			}
		}

		public enum SpecialExtension
		{
			Bundle,
			EncryptedDB,
			DecryptedDB,
			PendingGridFile,
			NewGridFile,
			GridFile,
			/// <summary>
			/// Aliases share the numeric value of the member they equal, so
			/// GetExtension(ENCRYPTED_XML) takes the EncryptedDB case and returns ".lsed".
			/// </summary>
			ENCRYPTED_XML = EncryptedDB, XML = DecryptedDB // names the data stores read
		}

		public enum SpecialFolder
		{
			ExecutableFolder,
			MyQuabeNor,
			NotebookDownload,
			UploadCache,
			Data,
			PenTransferFromCache,	
			Skins,
			Log,
			Audio, // sound files
			LibraryRoot,
			PaperLessLibrary,
			Templates,
			UserPenApplications,
			MasterPenApplications,
			Updates,
			UpdateStagingArea,
			UpdateHistory,
			HelpFolder,
			IconFolder,
			RetiredLibrary,
			Printing,
			/// <summary>
			/// XML resolves exactly as Data and LocalData exactly as MyQuabeNor, because the switch
			/// cases match on value.
			/// </summary>
			XML = Data, LocalData = MyQuabeNor // names the data stores read (LocalData: what ~ stands for)
		}
		 
		private string _myQuabenor;
		
		private readonly string _exeFolder;

		public Paths()
		{
			string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			_myQuabenor = Path.Combine(documentsFolder, "My Quabenor");

			_exeFolder = Assembly.GetExecutingAssembly().CodeBase;
			_exeFolder = new Uri(_exeFolder).LocalPath;
			_exeFolder = Path.GetDirectoryName(_exeFolder);
		}

		private string GetExtensionInternal(SpecialExtension extType)
		{
			switch(extType)
			{
				case SpecialExtension.Bundle:
					return ".bnd";

				case SpecialExtension.DecryptedDB:
					return ".xml";

				case SpecialExtension.EncryptedDB:
					return ".lsed";

				case SpecialExtension.PendingGridFile:
					return ".pending";

				case SpecialExtension.GridFile:
					return ".grid";

				case SpecialExtension.NewGridFile:
					return ".newGrid";

			}

			// Reached only for a value outside the declared members, such as a cast integer.
			return string.Empty;
		}

		private string GetFolderInternal(SpecialFolder fldType)
		{
			switch (fldType)
			{
				case SpecialFolder.MyQuabeNor:
					return _myQuabenor;

				case SpecialFolder.NotebookDownload:
					return Path.Combine(_myQuabenor, "Notebook Library");

				// UploadCache and PenTransferFromCache both resolve to the same Cache folder.
				case SpecialFolder.UploadCache:
					return Path.Combine(_myQuabenor, "Cache");

				case SpecialFolder.Data:
					return Path.Combine(_myQuabenor, "Data");

				case SpecialFolder.PenTransferFromCache:
					return Path.Combine(_myQuabenor, "Cache");

				case SpecialFolder.Skins:
					return Path.Combine(_myQuabenor, "Skins");

				case SpecialFolder.Log:
					return Path.Combine(_myQuabenor, "Log");

				case SpecialFolder.ExecutableFolder:
					return _exeFolder;

				case SpecialFolder.MasterPenApplications:
					return Path.Combine(_exeFolder, "Applications");

				case SpecialFolder.HelpFolder:
					return Path.Combine(_exeFolder, "Help");
				
				case SpecialFolder.Templates:
					return Path.Combine(_exeFolder, "Templates");

				case SpecialFolder.Audio:
					return Path.Combine(_exeFolder, "Audio");

				case SpecialFolder.Updates:
					return Path.Combine(_myQuabenor, "Updates");

				case SpecialFolder.UpdateStagingArea:
					// Nested lookups go back through the static GetFolder, which uses this same
					// shared instance; with the default base this gives Documents\My
					// Quabenor\Updates\StagingArea.
					return Path.Combine(GetFolder(SpecialFolder.Updates), "StagingArea");

				case SpecialFolder.UpdateHistory:
					return Path.Combine(GetFolder(SpecialFolder.Updates), "History");

				case SpecialFolder.LibraryRoot:
					return Path.Combine(_myQuabenor, "Library");

				case SpecialFolder.PaperLessLibrary:
					return Path.Combine(GetFolder(SpecialFolder.LibraryRoot), "Paperless");

				case SpecialFolder.RetiredLibrary:
					return Path.Combine(GetFolder(SpecialFolder.LibraryRoot), "Retired");

				case SpecialFolder.UserPenApplications:
					return Path.Combine(GetFolder(SpecialFolder.LibraryRoot), "PenApplications");

				case SpecialFolder.IconFolder:
					return Path.Combine(GetFolder(SpecialFolder.LibraryRoot), "Icons");

				case SpecialFolder.Printing:
					// Printing is built on the executable folder, not the user base, so changing
					// MyQuabenorFolder does not move it.
					return Path.Combine(GetFolder(SpecialFolder.ExecutableFolder), "Printing");
			}

			// Returned only for a value outside the declared members, since each declared folder
			// has a case.
			return null;
		}

		public static string GetExtension(SpecialExtension extType)
		{
			if(_Instance == null)
			{
				_Instance = new Paths();
			}

			return _Instance.GetExtensionInternal(extType);
		}

		public static string GetFolder(SpecialFolder fldType)
		{
			if(_Instance == null)
			{
				_Instance = new Paths();
			}

			return _Instance.GetFolderInternal(fldType);
		}
	}
}
