/*
 * Reads and writes links between sessions and pages, stored as SessionPage elements in an XML
 * file, through one shared instance built by CreateInstance. The static selectors and the instance
 * queries all go through that instance and the base class's field lookups, matching the session_id
 * and page_id attributes as strings. HydrateItemXmlNode writes a model into a node and, on create,
 * assigns the next id. HydrateItem reads a node back into a model.
 */
using System.Collections.Generic;
using System.Xml;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    /// <summary>
    /// SessionPage Table DAL. This class primarily handles the table specific reads and writes.
    /// All common DAL functionalities are implemented in the GenericalDAL class
    /// </summary>
    public class SessionPageDAL : GenericalDAL<SessionPageModel>
    {
        #region Fields

        // HPDN Session - Page linking XML Names
        public const string SESSION_PAGE_ID = "id";

        /// <summary>
        /// These attribute names are shared by the writer, the reader and every field lookup below,
        /// so renaming one changes the stored XML format.
        /// </summary>
        public const string SP_SESSION_ID = "session_id";
        public const string SP_PAGE_ID = "page_id";
        #endregion

        #region Singleton Methods
        private SessionPageDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute) { }
        private static SessionPageDAL _instance;
        /// <summary>
        /// Builds the single instance lazily on the first call. The file and node names, the event
        /// handler, the key and the IV are set only here, so every later caller gets the same
        /// object with the same settings.
        /// </summary>
        public static SessionPageDAL CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new SessionPageDAL("SessionPages.xml", "SessionPages", "SessionPage", SESSION_PAGE_ID);
                // Detaching before attaching leaves exactly one subscription of this handler on
                // the instance.
                _instance.DBNotFound -= new DBNotFoundEventHandler(_instance_OnDBNotFound);
                _instance.DBNotFound += new DBNotFoundEventHandler( _instance_OnDBNotFound );
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }

            return _instance;
        }

        /// <summary>
        /// Always returns false, whatever database name it receives.
        /// </summary>
        static bool _instance_OnDBNotFound( string database, out string CreateDatabase )
        {
            CreateDatabase = string.Empty;
            return false;
        }

        #endregion

        #region Overriden Functions from GenericalDAL
        protected override void  HydrateItemXmlNode(XmlNode SessionPageXml, SessionPageModel model, bool create)
        {
            //------------------------------------------ Write to XML ------------------------------------------
            BaseXMLDAL.ModifyAttribute(SessionPageXml, SessionPageDAL.SP_SESSION_ID, model.SessionID.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionPageXml, SessionPageDAL.SP_PAGE_ID, model.PageID.ToString(), create);

            if (create)
            {
                // Only new nodes get an id, set to one past the highest in the document: if the
                // highest is 7, the new id is 8. The value is also written to the model, so the
                // caller can read it afterwards. Updates never rewrite the id attribute.
                model.SessionPageID = GetMaxID(SessionPageXml.OwnerDocument) + 1; // iterate the pageID
                BaseXMLDAL.ModifyAttribute(SessionPageXml, SessionPageDAL.SESSION_PAGE_ID, model.SessionPageID.ToString(), true);
            }
        }

        /// <summary>
        /// Each of the three attributes must exist and hold an integer. A missing attribute makes
        /// Attributes[...] null, so .Value throws. A non-numeric value makes int.Parse throw.
        /// </summary>
        protected override SessionPageModel HydrateItem(XmlNode penXml)
        {
            return new SessionPageModel() {
                SessionID = int.Parse(penXml.Attributes[SessionPageDAL.SP_SESSION_ID].Value),
                PageID = int.Parse(penXml.Attributes[SessionPageDAL.SP_PAGE_ID].Value),
                SessionPageID = int.Parse(penXml.Attributes[SessionPageDAL.SESSION_PAGE_ID].Value)
            };
        }
        #endregion

        #region Public Functions
        public static List<SessionPageModel> SelectByPageID(int pageID)
        {
            return SessionPageDAL.CreateInstance().SelectMultipleByField(SP_PAGE_ID, pageID.ToString());
        }

        public static List<SessionPageModel> SelectByPageIDAndSessionID(int pageID, int sessionID)
        {
            return SessionPageDAL.CreateInstance().SelectMultipleByFields(new string[] { SP_PAGE_ID, SP_SESSION_ID }, new string[] { pageID.ToString(), sessionID.ToString() }, true);
        }

        /// <summary>
        /// Returns a single match for the session, while GetSessionIndexes returns every match.
        /// </summary>
        public SessionPageModel SelectBySessionID(int sessionID)
        {
            return SelectByField(SessionPageDAL.SP_SESSION_ID, sessionID.ToString());
        }

        public List<SessionPageModel> GetSessionIndexes(int sessionID)
        {
            return SelectMultipleByField(SessionPageDAL.SP_SESSION_ID, sessionID.ToString());
        }

        /// <summary>
        /// Matches on the session and page attributes together.
        /// </summary>
        public SessionPageModel FindSessionPageModel(int sessionID, int pageID)
        {
            string[] fields = new string[] { SP_SESSION_ID, SP_PAGE_ID };
            string[] values = new string[] { sessionID.ToString(), pageID.ToString() };

            return SelectByFields(fields, values);
        }

        #endregion

        protected override string GetCreateText()
        {
            return "<SessionPages></SessionPages>";
        }
    }
}
