/*
 * Stores pen application records as Application elements under an Applications root, in
 * PenApps.xml by default, through GenericalDAL. Writing a model copies each of its properties onto
 * an attribute and gives a new node the next free id; reading requires the core attributes and
 * fills the later ones only when they are present. One shared instance is created on the first
 * CreateInstance call, which also sets its encryption key and IV.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    public class PenAppDAL : GenericalDAL<PenAppModel>
    {
        //This is the node that holds the individual Apps in the _CoreXmlDoc
        public const string APP_NODE = "Application";

        //These are the attributes for an App
        public const string APP_ID                          = "id";
        public const string APP_NAME                        = "name";
        public const string APP_FILENAME                    = "filename";
        public const string APP_PENID                       = "penid";
        public const string APP_SIZE                        = "size";
        /// <summary>
        /// Both date attributes go through the base class's StoredDate and are read back with
        /// ParseStoredDate.
        /// </summary>
        public const string APP_CREATIONDATE                = "creationDate";
        public const string APP_DATEPUTONPEN                = "datePutOnPen";
        /// <summary>
        /// Stored as the decimal text of SyncDate and read back with long.Parse.
        /// </summary>
        public const string APP_SYNCDATE                    = "lastSyncDate";
        public const string APP_STATUS                      = "status";
        public const string APP_TRANSFERDATAFROM            = "transferDataFromPen";
        public const string APP_HIDDEN                      = "isHidden";
        public const string APP_LOCKED                      = "isLocked";
        public const string APP_TYPE                        = "type";
        public const string APP_VERSION                     = "version";
        public const string APP_FILEVERSION                 = "fileVersion";
        public const string APP_UNIQUENAME                  = "uniqueName";
        public const string APP_GROUPNAME                   = "groupName";

        //This is the file name
        public const string PENAPPDBNAME                    = "PenApps.xml";


        public void ImportDB(string sImportingDB)
        {
            // Merges the given database file into this one, passing the id attribute and the
            // Application node name for both the importing and the target side.
            MergeDBs(sImportingDB, DBName, APP_ID,APP_NODE, APP_ID, APP_NODE, false);
        }

        #region constructor
        private PenAppDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }
        #endregion constructor

        #region Facory Methods

        private static PenAppDAL _instance;
        /// <summary>
        /// Only the first call creates the instance; later calls return it whatever dbName they
        /// pass.
        /// </summary>
        public static PenAppDAL CreateInstance(string dbName)
        {
            if (_instance == null)
            {
                _instance = new PenAppDAL(dbName, "Applications", APP_NODE, APP_ID);

                // The key and IV are set once, on the instance that is first created.
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }

            return _instance;
        }
        #endregion
        #region HydrateItem code

        /// <summary>
        /// Uses PenApps.xml, unless an earlier call already created the instance with another file
        /// name.
        /// </summary>
        public static PenAppDAL CreateInstance()
        {
            return CreateInstance(PENAPPDBNAME);
        }


        /// <summary>
        /// Writes each model property to its attribute; create is passed through so that new nodes
        /// receive every attribute.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode NoteXml, PenAppModel model, bool create)
        {
            ModifyAttribute(NoteXml, APP_NAME, model.Name, create);
            ModifyAttribute(NoteXml, APP_FILENAME, model.FileName, create);
            ModifyAttribute(NoteXml, APP_PENID, model.PenID, create);
            if (create)
            {
                // The new node is not yet in the document, so the maximum comes from the stored
                // items alone: with ids 1 and 4, the new id is 5.
                int max = GetMaxID(NoteXml.OwnerDocument);
                ModifyAttribute(NoteXml, APP_ID, (max + 1).ToString(), true);
            }
            ModifyAttribute(NoteXml, APP_SIZE, model.SizeInKB.ToString(), create);
            // Status is stored as its integer value, and HydrateItem casts that integer back to
            // the enum.
            ModifyAttribute(NoteXml, APP_STATUS, ((int)model.Status).ToString(), create); //Don't remove this one!

            ModifyAttribute(NoteXml, APP_CREATIONDATE, StoredDate(model.CreationDate), create);

            ModifyAttribute(NoteXml, APP_DATEPUTONPEN, StoredDate(model.DatePutOnPen), create);

            ModifyAttribute(NoteXml, APP_TRANSFERDATAFROM, model.TransferFromPen.ToString(), create);
            ModifyAttribute(NoteXml, APP_HIDDEN, model.isHidden.ToString(), create);
            ModifyAttribute(NoteXml, APP_LOCKED, model.isLocked.ToString(), create);

            // Concatenation writes the enum's name, which Enum.Parse in HydrateItem reads back.
            ModifyAttribute(NoteXml, APP_TYPE, model.AppType + "", create);
            ModifyAttribute(NoteXml, APP_SYNCDATE, model.SyncDate + "", create);

            ModifyAttribute(NoteXml, APP_VERSION, model.VersionOnPen, create);
            ModifyAttribute(NoteXml, APP_FILEVERSION, model.VersionOfFile, create);

            ModifyAttribute(NoteXml, APP_UNIQUENAME, model.UniqueName, create);
            ModifyAttribute(NoteXml, APP_GROUPNAME, model.GroupName, create);
        }


        /// <summary>
        /// The name, id, filename, penid, size, status and both date attributes must be present; a
        /// missing one throws NullReferenceException and a bad number throws FormatException, both
        /// of which SelectAllItems catches, removing that entry from the file.
        /// </summary>
        protected override PenAppModel HydrateItem(XmlNode penXml)
        {
            PenAppModel item = new PenAppModel();

            item.Name = penXml.Attributes[APP_NAME].Value;
            item.ID = Convert.ToInt32(penXml.Attributes[APP_ID].Value);
            item.FileName = penXml.Attributes[APP_FILENAME].Value;
            item.PenID = penXml.Attributes[APP_PENID].Value;
            item.SizeInKB = Convert.ToInt32(penXml.Attributes[APP_SIZE].Value);
            item.Status = (PenAppModel.StatusTypes)Convert.ToInt32(penXml.Attributes[APP_STATUS].Value);
            item.CreationDate = ParseStoredDate(penXml.Attributes[APP_CREATIONDATE].Value);
            item.DatePutOnPen = ParseStoredDate(penXml.Attributes[APP_DATEPUTONPEN].Value);
            if (penXml.Attributes[APP_TRANSFERDATAFROM] != null)
            {
                item.TransferFromPen = bool.Parse(penXml.Attributes[APP_TRANSFERDATAFROM].Value);
            }
            if (penXml.Attributes[APP_HIDDEN] != null)
            {
                item.isHidden = bool.Parse(penXml.Attributes[APP_HIDDEN].Value);
            }
            if (penXml.Attributes[APP_LOCKED] != null)
            {
                item.isLocked = bool.Parse(penXml.Attributes[APP_LOCKED].Value);
            }

            if (penXml.Attributes[APP_TYPE] != null)
            {
                // Enum.Parse accepts either a member name or a numeric string and throws
                // ArgumentException for other text.
                item.AppType = (PenAppModel.EAppType)Enum.Parse(typeof(PenAppModel.EAppType), penXml.Attributes[APP_TYPE].Value);
            }

            if (penXml.Attributes[APP_SYNCDATE] != null)
            {
                item.SyncDate = long.Parse(penXml.Attributes[APP_SYNCDATE].Value);
            }

            if (penXml.Attributes[APP_VERSION] != null)
            {
                item.VersionOnPen = penXml.Attributes[APP_VERSION].Value;
            }
            if (penXml.Attributes[APP_FILEVERSION] != null)
            {
                item.VersionOfFile = penXml.Attributes[APP_FILEVERSION].Value;
            }

            if (penXml.Attributes[APP_UNIQUENAME] != null)
            {
                item.UniqueName = penXml.Attributes[APP_UNIQUENAME].Value;
            }

            if (penXml.Attributes[APP_GROUPNAME] != null)
            {
                item.GroupName = penXml.Attributes[APP_GROUPNAME].Value;
            }

            return item;
        }
        
        #endregion HydrateItem

        /// <summary>
        /// This function will remove all entries for the specified pen. 
        /// </summary>
        /// <param name="penSerialNumber"></param>
        public static void RemoveAllEntriesForPen(string penSerialNumber)
        {
            // Exact match on penid, unless the serial number starts with '*' or '#', which
            // ParseItemValueString treats as wildcards. Each match is marked IsDeleted and all of
            // them are written back in one UpdateModels pass; no match leaves the file untouched.
            List<PenAppModel> models = CreateInstance().SelectMultipleByField(APP_PENID, penSerialNumber);
            if (models != null)
            {
                foreach (PenAppModel model in models)
                {
                    model.IsDeleted = true;
                }
                CreateInstance().UpdateModels(models);
            }
        }

        protected override string GetCreateText()
        {
            // The empty root must be named like the "Applications" root given to the constructor,
            // so that new items have an element to be appended under.
            return "<Applications></Applications>";
        }
    }
}
