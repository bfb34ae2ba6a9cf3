/*
 * Stores pen recording sessions as Session elements under a Sessions root, keyed by a numeric id
 * attribute, and converts them to and from SessionListModel. One shared instance, given an
 * encryption key and IV when it is first created, serves the query helpers and the static
 * DeleteSession. A new record gets its id when HydrateItemXmlNode runs with create set. Reading is
 * lenient for duration, size and recording date, which fall back to sentinel values. It is strict
 * for the flags and identifiers, which must be present and well formed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.Quabenor.LDSlim.Model;
using System.Threading;
using GARTATRO.Common.Util.Logger;

namespace com.Quabenor.LDSlim.DAL
{
    public class SessionDAL : GenericalDAL<SessionListModel>
    {
        #region Constants

        // XML Database attributes
        public const String SESSION_DURATION = "duration";
        public const String SESSION_HASPAGES = "hasPages";
        public const String SESSION_ONPEN = "onPen";
        public const String SESSION_DATE_RECORDED = "date_recorded";
        public const String SESSION_SIZE = "size";
        public const String SESSION_ID = "id";
        public const String SESSION_NAME = "name";
        public const String SESSION_PEN_ID = "penSessionID";
        public const String SESSION_GUID = "sessionGUID";
        public const String SESSION_PENSERIAL = "penSerial";
        public const String SESSION_STARTTIME = "startTime";
        public const String SESSION_ENDTIME = "endTime";

        // DAL database node names
        public const String SESSION_DBNAME = "Sessions.xml";
        #endregion Constants

        #region Singletons
        /// <summary>
        /// Shared instance. Only the first CreateInstance call decides which file it uses.
        /// </summary>
        private static SessionDAL _instance;
        #endregion Singletons


        #region Constructor

        private SessionDAL(String dbName, String rootNode, String itemNode, String primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }
        #endregion Constructor


        #region CreateInstance

        public static SessionDAL CreateInstance(String dbName)
        {
            // Later calls return the existing instance and ignore dbName.
            if (_instance == null)
            {
                _instance = new SessionDAL(dbName, "Sessions", "Session", SESSION_ID);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        public static SessionDAL CreateInstance()
        {
            return SessionDAL.CreateInstance(SessionDAL.SESSION_DBNAME);
        }

        #endregion CreateInstance
        #region HydrateModel
        /// <summary>
        /// Writes every field as an attribute, with dates going through StoredDate and numbers and
        /// Booleans through ToString. HasPages is therefore stored as "True" or "False", which
        /// SelectPaperlessSessionByGUID relies on.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode SessionXml, SessionListModel model, Boolean create)
        {
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_DURATION, model.Duration.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_HASPAGES, model.HasPages.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_ONPEN, model.OnPen.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_DATE_RECORDED, StoredDate(model.Recorded), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_SIZE, model.SizeInKB.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_NAME, model.SessionName, create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_PEN_ID, model.SessionPenID.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_GUID, model.SessionGUID, create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_PENSERIAL, model.PenSerial, create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_STARTTIME, model.StartTime.ToString(), create);
            BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_ENDTIME, model.EndTime.ToString(), create);
            // Update ID if creating
            if (create)
            {
                //The session ID is actually an identity column.
                //It's the largest id in the db + 1
                model.SessionID = GetMaxID(SessionXml.OwnerDocument) + 1;
                // Example: if the largest id in the document is 41, the new session gets 42. The
                // model is updated too, so the caller sees the assigned id.
                BaseXMLDAL.ModifyAttribute(SessionXml, SESSION_ID, model.SessionID.ToString(), true);
            }
        }

        protected override SessionListModel HydrateItem(XmlNode penXml)
        {
            SessionListModel model = new SessionListModel();
            model.PenSerial = GetAttributeString(SESSION_PENSERIAL, penXml);
            // A missing start or end time becomes 0.
            model.StartTime = GetAttributeInt64(SESSION_STARTTIME, penXml) ?? 0;
            model.EndTime = GetAttributeInt64(SESSION_ENDTIME, penXml) ??0;
            Int32 duration;
            // A missing or non-integer duration is stored as -1; for example, "abc" gives -1 and
            // "90" gives 90.
            if (penXml!=null && penXml.Attributes[SESSION_DURATION] != null)
            {
                if (Int32.TryParse(penXml.Attributes[SESSION_DURATION].Value, out duration))
                {
                    model.Duration = duration;
                }
                else
                {
                    model.Duration = -1;
                }
            }
            else
            {
                model.Duration = -1;
            }
            if (penXml!=null)
            {
                // hasPages and onPen are required. A missing attribute throws
                // NullReferenceException, and any text other than true or false (in any letter
                // case) makes Boolean.Parse throw FormatException.
                model.HasPages = Boolean.Parse(penXml.Attributes[SESSION_HASPAGES].Value);
                model.OnPen = Boolean.Parse(penXml.Attributes[SESSION_ONPEN].Value);
            }
            if (penXml!=null && penXml.Attributes[SESSION_DATE_RECORDED] != null)
            {
                try
                {
                   model.Recorded = ParseStoredDate(penXml.Attributes[SESSION_DATE_RECORDED].Value);
                }
                catch (Exception)
                {
                    // An unparsable date becomes DateTime.MinValue and is logged instead of
                    // stopping the read.
                    model.Recorded = DateTime.MinValue;
                    Logger.LogError("Invalid date found converting sessionDAL '"+penXml.Attributes[SESSION_DATE_RECORDED].Value+"'");
                }
            }
            else
            {
                model.Recorded = DateTime.MinValue;
            }
            Int64 sizeInKB;
            if (penXml != null && penXml.Attributes[SESSION_SIZE] != null)
            {
                // Size follows the same rule as duration: a missing or non-numeric value gives -1.
                if (Int64.TryParse(penXml.Attributes[SESSION_SIZE].Value, out sizeInKB))
                {
                    model.SizeInKB = sizeInKB;
                }
                else
                {
                    model.SizeInKB = -1;
                }
            }
            else
            {
                model.SizeInKB = -1;
            }
            if (penXml != null)
            {
                // id, name, penSessionID and sessionGUID are required. A missing one throws
                // NullReferenceException, and a malformed number makes Parse throw.
                model.SessionID = Int32.Parse(penXml.Attributes[SESSION_ID].Value);
                model.SessionName = penXml.Attributes[SESSION_NAME].Value;
                model.SessionPenID = Int64.Parse(penXml.Attributes[SESSION_PEN_ID].Value);
                model.SessionGUID = penXml.Attributes[SESSION_GUID].Value;
            }

            return model;
        }

        public List<SessionListModel> SelectSessionsForPen(String PenSerialNumber)
        {
            return this.SelectMultipleByField(SESSION_PENSERIAL, PenSerialNumber);
        }

        public SessionListModel SelectSessionByID(Int32 sessionID)
        {
            return this.SelectByField(SESSION_ID, sessionID.ToString());
        }

        public SessionListModel SelectSessionByGUID(String sessionGUID, String penSerial)
        {
            // Both the GUID and the pen serial must match, so the same GUID recorded under another
            // pen is not returned.
            return this.SelectByFields(new String[] { SESSION_GUID, SESSION_PENSERIAL }, new String[] { sessionGUID, penSerial });
        }

        public SessionListModel SelectPaperlessSessionByGUID(String sessionGUID)
        {
            // Compares against the literal "False", the text that ToString writes for a session
            // without pages.
            return this.SelectByFields(new String[] { SESSION_GUID, SESSION_HASPAGES }, new String[] { sessionGUID, "False" });
        }

        /// <summary>
        /// Marks the session as deleted and saves it through UpdateModel instead of removing the
        /// element. An id that is not found does nothing.
        /// </summary>
        public static void DeleteSession(Int32 sessionID)
        {
            SessionListModel session = SessionDAL.CreateInstance().SelectSessionByID(sessionID);
            if (session != null)
            {
                session.IsDeleted = true;
                SessionDAL.CreateInstance().UpdateModel(session);
            }
        }

        protected override String GetCreateText()
        {
            // Initial content for a new file: an empty Sessions root.
            return "<Sessions></Sessions>"; 
        }

        #endregion HydrateModel
    }
}
