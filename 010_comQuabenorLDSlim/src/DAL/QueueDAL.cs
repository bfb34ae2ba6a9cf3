/*
 * Stores QueueModel records as File elements under a Queue root, in Queue.xml unless another file
 * name is given on first creation. The shared instance receives its encryption key and IV when it
 * is created. HydrateItemXmlNode writes a queued file's fields as attributes, and HydrateItem
 * reads them back, treating every attribute as optional. ImportDB merges another queue file into
 * this one, passing id as the key attribute.
 */
using System;
using System.Xml;
using System.Threading;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    public class QueueDAL : GenericalDAL<QueueModel>
    {
        public void ImportDB(string sImportingDB)
        {
            MergeDBs(sImportingDB, DBName, QUEUE_ID, QUEUE_NODE, QUEUE_ID, QUEUE_NODE, false);
        }

        #region "Local constants that defined items on Queue.xml"

        public const String QUEUE_NODE = "File";
        public const String QUEUE_FILENAME = "filename";
        public const String QUEUE_NAME = "name";
        public const String QUEUE_CREATIONDATE = "creationDate";
        public const String QUEUE_TYPE = "type";
        public const String QUEUE_SIZE = "size";
        public const String QUEUE_STATUS = "status";
        public const String QUEUE_ID = "id";
		public const string QUEUE_PENSERIALNO = "penSerialNo";
		public const string QUEUE_UNIQUENAME = "uniqueName";
        public const string QUEUE_TEMPROOT = "temproot";
	    public const string QUEUE_FILEVERSION = "fileversion";
        public const String QUEUE_TRANSFERSTATUS = "transferStatus";
        public const string QUEUE_BUNDLEID = "bundleID";
        public const string QUEUE_GROUPNAME = "groupName";
        public const String QUEUE_DBNAME = "Queue.xml";

        #endregion

        /// <summary>
        /// Shared instance, created by the first CreateInstance call.
        /// </summary>
        private static QueueDAL _instance = null;

        #region "Standard Get/Set Properties and DAL functions"
        // constructor
        private QueueDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        // data access layer - create instance
        public static QueueDAL CreateInstance(string dbName)
        {
            // Only the first call's dbName is used; every later call returns the existing
            // instance.
            if (_instance == null)
            {
                _instance = new QueueDAL(dbName, "Queue", QUEUE_NODE, QUEUE_ID);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        public static QueueDAL CreateInstance()
        {
            return CreateInstance(QUEUE_DBNAME);
        }

        /// <summary>
        /// FileType, Status and TransferStatus are stored as integers rather than names, so
        /// renumbering those enums changes how stored nodes read back.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode NoteXml, QueueModel model, bool create)
        {
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_FILENAME, model.FileName, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_NAME, model.Name, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_CREATIONDATE, StoredDate(model.CreationDate), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_TYPE, ((int)model.FileType).ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_SIZE, model.SizeInKB.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_STATUS, ((int)model.Status).ToString(), create);
			BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_PENSERIALNO, model.PenSerialNo, create);
            if (create)
            {
                // On create only, the id is one more than GetMaxID over the owning document; it is
                // written to the node but not copied into the model.
                BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_ID, (GetMaxID(NoteXml.OwnerDocument) + 1).ToString(), true);
            }
			BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_UNIQUENAME, model.UniqueName, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_TEMPROOT, model.BundleTempRoot, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_FILEVERSION, model.FileVersion, create);
            // Format "D" writes the plain decimal integer, for example 2, which Convert.ToInt32
            // reads back.
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_TRANSFERSTATUS, ((Int32)model.TransferStatus).ToString("D"), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_BUNDLEID, model.BundleID.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, QUEUE_GROUPNAME, model.GroupName, create);
        }

        /// <summary>
        /// Every attribute is checked before it is read, so nodes lacking some attributes still
        /// load, and the missing fields keep the model's defaults; a numeric attribute that is
        /// present but not an integer makes Convert.ToInt32 throw FormatException.
        /// </summary>
        protected override QueueModel HydrateItem(XmlNode penXml)
        {
            QueueModel item = new QueueModel();
            if (penXml.Attributes[QUEUE_FILENAME] != null)
            {
                item.FileName = penXml.Attributes[QUEUE_FILENAME].Value;
            }
            if (penXml.Attributes[QUEUE_CREATIONDATE] != null)
            {
                item.CreationDate = ParseStoredDate(penXml.Attributes[QUEUE_CREATIONDATE].Value);
            }
            if (penXml.Attributes[QUEUE_TYPE] != null)
            {
                // The integer is cast to FileTypes without checking that it names a member.
                item.FileType = (QueueModel.FileTypes)Convert.ToInt32(penXml.Attributes[QUEUE_TYPE].Value);
            }
            if (penXml.Attributes[QUEUE_SIZE] != null)
            {
                item.SizeInKB = Convert.ToInt32(penXml.Attributes[QUEUE_SIZE].Value);
            }
            if (penXml.Attributes[QUEUE_STATUS] != null)
            {
                item.Status = (QueueModel.StatusTypes)Convert.ToInt32(penXml.Attributes[QUEUE_STATUS].Value);
            }
            if (penXml.Attributes[QUEUE_ID] != null)
            {
                item.ID = Convert.ToInt32(penXml.Attributes[QUEUE_ID].Value);
            }
			if (penXml.Attributes[QUEUE_PENSERIALNO] != null)
			{
				item.PenSerialNo = penXml.Attributes[QUEUE_PENSERIALNO].Value;
			}
			if (penXml.Attributes[QUEUE_UNIQUENAME] != null)
			{
				item.UniqueName = penXml.Attributes[QUEUE_UNIQUENAME].Value;
			}
            if (penXml.Attributes[QUEUE_TEMPROOT] != null)
            {
                item.BundleTempRoot = penXml.Attributes[QUEUE_TEMPROOT].Value;
            }
		    if (penXml.Attributes[QUEUE_NAME] != null)
		    {
		        item.Name = penXml.Attributes[QUEUE_NAME].Value;
		    }
		    if (penXml.Attributes[QUEUE_FILEVERSION] != null)
		    {
		        item.FileVersion = penXml.Attributes[QUEUE_FILEVERSION].Value;
		    }
            if (penXml.Attributes[QUEUE_TRANSFERSTATUS] != null)
            {
                item.TransferStatus = (QueueModel.TransferStatusType)Convert.ToInt32(penXml.Attributes[QUEUE_TRANSFERSTATUS].Value);
            }
            if (penXml.Attributes[QUEUE_BUNDLEID] != null)
            {
                item.BundleID = Convert.ToInt32(penXml.Attributes[QUEUE_BUNDLEID].Value);
            }
		    if (penXml.Attributes[QUEUE_GROUPNAME] != null)
		    {
		        item.GroupName = penXml.Attributes[QUEUE_GROUPNAME].Value;
		    }
            return item;
        }

        /// <summary>
        /// Builds the empty root from _rootNode, which CreateInstance sets to Queue, giving
        /// &lt;Queue&gt;&lt;/Queue&gt;.
        /// </summary>
        protected override String GetCreateText()
        {
            return @"<" + _rootNode + "></" + _rootNode + ">";
        }
        #endregion
    }
}
