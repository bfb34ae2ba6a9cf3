using System;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// Collection of all Profile Settings
    /// </summary>
    public class SettingsCollectionModel : GenericModelCollection<String,SettingModel>
    {
        #region Constructor
        /// <summary>
        /// Constructor to create a SettingsCollectionModel. The capacity should be specified.
        /// </summary>
        /// <param name="capactity">The expected number of profile Settings</param>
        public SettingsCollectionModel(int capactity) : base(capactity) { }
        #endregion
    }
}
