using System;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// This class contains the application table information.
    /// </summary>
    public class ApplicationModel : BaseModel
    {
        #region Fields

        private bool _traySetup = false;
        private string _appInstallGUID;
        private DateTime _installDate;
        private bool _isRegistered = false;

        private SettingsCollectionModel _settings;
        bool _printNotepadDialogShown = false;
        bool _searchAllNotepads = true; //(per user) 
        private string _lastRunVersion;

        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets the last run version of the application
        /// </summary>
        public string LastRunVersion
        {
            get
            {
                return _lastRunVersion;
            }
            set
            {
                _lastRunVersion = value;
            }
        }

        /// <summary>
        /// Gets/Sets the boolean indicating  whether 
        /// slim has been setup to run in system tray or not.
        /// </summary>
        public bool TraySetup
        {
            get
            {
                return _traySetup;
            }
            set
            {
                _traySetup = value;
            }
        }

        /// <summary>
        /// Gets/Sets the Date on which the application was installed on the system.
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                return _installDate;
            }
            set
            {
                _installDate = value;
            }
        }

        /// <summary>
        /// Gets/Sets the PrintNotepadDialogShown bool that is used to
        /// track whether the notepad view dialog has been shown for this user.
        /// </summary>
        public bool PrintNotepadDialogShown
        {
            get
            {
                return _printNotepadDialogShown;
            }
            set
            {
                _printNotepadDialogShown = value;
            }
        }

        /// <summary>
        /// Gets/Sets the SearchAllNotebooks property. This is used to 
        /// remember the current dropdown selection (all notebooks or only open notebook)
        /// </summary>
        public bool SearchAllNotebooks
        {
            get
            {
                return _searchAllNotepads;
            }
            set
            {
                _searchAllNotepads = value;
            }
        }

        /// <summary>
        /// Gets/Sets the settings for the application.
        /// </summary>
        public SettingsCollectionModel Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Gets/Sets the GUID that is generated at installation
        /// </summary>
        public string InstallGUID
        {
            get
            {
                return _appInstallGUID;
            }
            set
            {
                this.IsModified = true;
                _appInstallGUID = value;
            }
        }

        /// <summary>
        /// Gets/Sets the IsRegistered flag indicating whether the application
        /// has been registered or not.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                return _isRegistered;
            }
            set
            {
                this.IsModified = true;
                _isRegistered = value;
            }
        }


        #endregion
        #region BaseModel Overrides

        /// <summary>
        /// Gets the primary key string.
        /// </summary>
        /// <returns></returns>
        public override string GetPrimaryKeyString()
        {
            return null;
        }


        #endregion
    }
}
