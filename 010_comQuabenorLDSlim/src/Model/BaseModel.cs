/*
 * Holds the change-tracking flags that BaseXMLDAL.UpdateModel reads to decide between delete,
 * create and modify. Setting IsNew or IsDeleted clears IsModified, and IsModified ignores writes
 * while either is set, so a model is never flagged both new and modified.
 */
namespace com.Quabenor.LDSlim.Model
{
    public abstract class BaseModel
    {

        #region Abstract Methods

        /// <summary>
        /// Used mainly for debugging. Overridden declarations should simply output the primary key.
        /// </summary>
        /// <returns>Primary key summary in character otuput.</returns>
        public abstract string GetPrimaryKeyString();

        #endregion

        #region Fields
        private bool _isDeleted = false;
        private bool _isModified = false;
        private bool _isNew = false;

        #endregion

        #region Properties

        #region IsDeleted

        [System.ComponentModel.Browsable(false)]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                _isDeleted = value;
                // A pending edit is dropped because deletion supersedes it.
                _isModified = false;
            }
        }

        #endregion

        #region IsNew

        [System.ComponentModel.Browsable(false)]
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                // Creation supersedes modification, so UpdateModel reports Created rather than
                // Modified.
                _isModified = false;
            }
        }

        #endregion

        #region IsModified

        [System.ComponentModel.Browsable(false)]
        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                // E.g. after IsNew = true, setting IsModified = true is ignored.
                if (!(_isNew || _isDeleted))
                    _isModified = value;
            }
        }

        #endregion

        #endregion

        #region Methods


        /// <summary>
        /// Given a string ($) delimitted set of text, will parse important fields
        /// from it.
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetPrimaryKeyString(string value)
        {
        }


        #endregion
        #region Constructors

        protected BaseModel()
        {
        }

        #endregion
    }
}
