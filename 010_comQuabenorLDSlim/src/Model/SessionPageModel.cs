namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// Model object for HPDN pages and their attributes. Contains no logic, 
    /// used as a data object to pass to other services. 
    /// </summary>
    public class SessionPageModel : BaseModel
    {
        private int _sessionPageID;
        private int _pageID;
        private int _sessionID;

        public int PageID
        {
            get { return _pageID; }
            set { _pageID = value; }
        }

        public int SessionID
        {
            get { return _sessionID; }
            set { _sessionID = value; }
        }

        public int SessionPageID
        {
            get { return _sessionPageID; }
            set { _sessionPageID = value; }
        }

        #region BaseModel implementation

        public override string GetPrimaryKeyString()
        {
            return SessionPageID.ToString();
        }

        #endregion
    }
}
