/*
 * Stores PenAppModel records as Application elements under an Applications root, in
 * PenLibraryApps.xml unless another file name is given on first creation. The shared instance gets
 * its encryption key and IV when it is created. HydrateItemXmlNode writes a model's fields as
 * attributes, and HydrateItem parses them back, treating the first eight attributes as required
 * and the rest as optional. ImportDB merges another application file into this one, passing id as
 * the key attribute.
 */
using System;
using System.Xml;
using System.Threading;
using com.Quabenor.LDSlim.Model;
namespace com.Quabenor.LDSlim.DAL
{
    public class PenLibraryAppDAL : GenericalDAL<PenAppModel>
    {
        public void ImportDB(string sImportingDB)
        {
            MergeDBs(sImportingDB, DBName, APP_ID, APP_NODE, APP_ID, APP_NODE, false);
        }

        #region "Local constants that defined Elements on Pens.xml"
        
        public const String APP_FILENAME = "filename";
        public const String APP_ID = "id";
        public const String APP_NAME = "name";
        public const String APP_PENID = "penid";
        public const String APP_NODE = "Application";        
        public const String APP_SIZE = "size";
        public const String APP_CREATIONDATE = "creationDate";
        public const String APP_DATEPUTONPEN = "datePutOnPen";
        public const String APP_SYNCDATE = "lastSyncDate";
        public const String APP_STATUS = "status";
        public const String APP_TRANSFERDATAFROM = "transferDataFromPen";
        public const String APP_HIDDEN = "isHidden";
        public const String APP_LOCKED = "isLocked";
        public const String APP_TYPE = "type";
        public const String APP_VERSION = "version";
        public const String APP_FILEVERSION = "fileVersion";
        public const String APP_UNIQUENAME = "uniqueName";
        public const String PENAPPDBNAME = "PenLibraryApps.xml";

        #endregion

        /// <summary>
        /// Shared instance, created by the first CreateInstance call.
        /// </summary>
        private static PenLibraryAppDAL _instance = null;
        
        #region "Standard Get/Set Properties and DAL functions"
        // constructor
        private PenLibraryAppDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        // data access layer - create instance
        public static PenLibraryAppDAL CreateInstance(string dbName)
        {
            // Only the first call's dbName counts; once the instance exists, every later call
            // returns it whatever name is passed, including calls through the parameterless
            // overload.
            if (_instance == null)
            {
                _instance = new PenLibraryAppDAL(dbName, "Applications", APP_NODE, APP_ID);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        public static PenLibraryAppDAL CreateInstance()
        {
            return CreateInstance(PENAPPDBNAME);
        }

        /// <summary>
        /// Status is stored as its integer value and AppType by enum name, so HydrateItem reads
        /// them with Convert.ToInt32 and Enum.Parse respectively; the two dates go out through
        /// StoredDate and come back through ParseStoredDate.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode NoteXml, PenAppModel model, bool create)
        {
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_NAME, model.Name, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_FILENAME, model.FileName, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_PENID, model.PenID, create);
            if (create)
            {
                // On create only, the node gets an id one more than GetMaxID over the owning
                // document, so 5 when it returns 4; the model's ID is not changed here.
                BaseXMLDAL.ModifyAttribute(NoteXml, APP_ID, (GetMaxID(NoteXml.OwnerDocument) + 1).ToString(), true);
            }            
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_SIZE, model.SizeInKB.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_STATUS, ((int)model.Status).ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_CREATIONDATE, StoredDate(model.CreationDate), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_DATEPUTONPEN, StoredDate(model.DatePutOnPen), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_TRANSFERDATAFROM, model.TransferFromPen.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_HIDDEN, model.isHidden.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_LOCKED, model.isLocked.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_TYPE, model.AppType.ToString(), create);
            // Written with ToString and read back with Int64.Parse, so the stored text must stay a
            // whole number.
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_SYNCDATE, model.SyncDate.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_VERSION, model.VersionOnPen, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_FILEVERSION, model.VersionOfFile, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, APP_UNIQUENAME, model.UniqueName, create);
        }

        /// <summary>
        /// Name, id, filename, penid, size, status, creationDate and datePutOnPen are read without
        /// a null check, so a node missing any of them throws NullReferenceException. Every later
        /// attribute is optional and leaves the model's default when absent.
        /// </summary>
        protected override PenAppModel HydrateItem(XmlNode penXml)
        {
            PenAppModel app = new PenAppModel();
            app.Name = penXml.Attributes[APP_NAME].Value;
            app.ID = Convert.ToInt32(penXml.Attributes[APP_ID].Value);
            app.FileName = penXml.Attributes[APP_FILENAME].Value;
            app.PenID = penXml.Attributes[APP_PENID].Value;
            app.SizeInKB = Convert.ToInt32(penXml.Attributes[APP_SIZE].Value);
            // Any integer is cast to StatusTypes, even one that names no member.
            app.Status = (PenAppModel.StatusTypes)Convert.ToInt32(penXml.Attributes[APP_STATUS].Value);
            app.CreationDate = ParseStoredDate(penXml.Attributes[APP_CREATIONDATE].Value);
            app.DatePutOnPen = ParseStoredDate(penXml.Attributes[APP_DATEPUTONPEN].Value);
            if (penXml.Attributes[APP_TRANSFERDATAFROM] != null) 
            {
                // Boolean.Parse accepts "True" or "False" in any case, the forms bool.ToString
                // writes, and throws FormatException on other text.
                app.TransferFromPen = Boolean.Parse(penXml.Attributes[APP_TRANSFERDATAFROM].Value);
            }
            if (penXml.Attributes[APP_HIDDEN] != null)
            {
                app.isHidden = Boolean.Parse(penXml.Attributes[APP_HIDDEN].Value);
            }
            if (penXml.Attributes[APP_LOCKED] != null)
            {
                app.isLocked = Boolean.Parse(penXml.Attributes[APP_LOCKED].Value);
            }
            if (penXml.Attributes[APP_TYPE] != null)
            {
                app.AppType = (PenAppModel.EAppType)Enum.Parse(typeof(PenAppModel.EAppType), penXml.Attributes[APP_TYPE].Value);
            }
            if (penXml.Attributes[APP_SYNCDATE] != null)
            {
                app.SyncDate = Int64.Parse(penXml.Attributes[APP_SYNCDATE].Value);
            }
            if (penXml.Attributes[APP_VERSION] != null)
            {
                app.VersionOnPen = penXml.Attributes[APP_VERSION].Value;
            }
            if (penXml.Attributes[APP_FILEVERSION] != null)
            {
                app.VersionOfFile = penXml.Attributes[APP_FILEVERSION].Value;
            }
            if (penXml.Attributes[APP_UNIQUENAME] != null)
            {
                app.UniqueName = penXml.Attributes[APP_UNIQUENAME].Value;
            }
            return app;
        }

        protected override String GetCreateText()
        {
            return @"<Applications></Applications>";
        }
        #endregion
    }
}
