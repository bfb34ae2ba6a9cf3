/*
 * Holds one cleanup entry: a target path string, whether it names a file or a folder, and how many
 * attempts have been made and when the last one was. ID is the primary key.
 */
using System;
using System.Windows.Forms;

namespace com.Quabenor.LDSlim.Model
{
    public class CleanupModel : BaseModel
    {
        #region Member Variables

        private int _ID;
        private string _target;
        private ETargetType _targetType;
        /// <summary>
        /// Nullable, so an entry can have no attempt count or time until one is recorded.
        /// </summary>
        private int? _attempts;
        private DateTime? _lastAttempt;

        #endregion

        #region Public Interface

        public DateTime? LastAttempt
        {
            get { return _lastAttempt; }
            set { _lastAttempt = value; }
        }

        public int? Attempts
        {
            get { return _attempts; }
            set { _attempts = value; }
        }

        public ETargetType TargetType
        {
            get { return _targetType; }
            set { _targetType = value; }
        }

        public string Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public override string GetPrimaryKeyString()
        {
            return ID.ToString();
        }

        #endregion

        public enum ETargetType
        {
            /// <summary>
            /// Unknown is the first member, so a new model's TargetType defaults to it.
            /// </summary>
            Unknown,
            File,
            Folder
        }
    }
}
