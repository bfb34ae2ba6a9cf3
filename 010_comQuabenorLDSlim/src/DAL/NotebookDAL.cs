/*
 * Stores NotebookModel records as attributes of Notebook elements under a Notebooks root in
 * Notebooks.xml, through the GenericalDAL base class. CreateInstance builds one shared instance
 * and sets its encryption key and IV before handing it out. HydrateItemXmlNode writes a model into
 * a node, and HydrateItem builds a model from a node. The lookup methods build XPath queries or
 * field filters from the attribute-name constants declared here, so changing a constant changes
 * both the stored files and every query that uses it. ImportDB merges another notebook file into
 * this one, passing serialNo rather than id as the key attribute.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    public class NotebookDAL : GenericalDAL<NotebookModel>
    {
        /// <summary>
        /// Uses serialNo and the Notebook element name for both the importing file and DBName,
        /// where QueueDAL and PenLibraryAppDAL pass id; the final false is handed to MergeDBs
        /// unchanged.
        /// </summary>
        public void ImportDB(string sImportingDB)
        {
            MergeDBs(sImportingDB, DBName, NOTEBOOK_SERIALNO, NOTEBOOK_NODE, NOTEBOOK_SERIALNO, NOTEBOOK_NODE, false);
        }

			#region "Local constants that define elements in Notebooks.xml"
        
        public const String NOTEBOOK_FILENAME = "filename";
        /// <summary>
        /// Holds the added date as a UTC Windows file time number, written with ToFileTimeUtc.
        /// </summary>
        public const String NOTEBOOK_ADDEDDATE = "dateAdded";
        public const String NOTEBOOK_SIZEBYTES = "sizeInBytes";
        /// <summary>
        /// Numeric id, assigned only when a node is created; serialNo is a separate attribute, used
        /// by the GUID lookup and by ImportDB.
        /// </summary>
        public const String NOTEBOOK_ID = "id";  
        public const String NOTEBOOK_NAME = "name";
        public const String NOTEBOOK_SERIALNO = "serialNo";
        public const String NOTEBOOK_SOURCE = "source";
        public const String NOTEBOOK_STARTADDRESS = "startPageAddress";
        public const String NOTEBOOK_ENDADDRESS = "endPageAddress";
        // default item node name
        public const String NOTEBOOK_NODE = "Notebook";
        // if the source is pen, this is pen id 
        public const String NOTEBOOK_SOURCEID = "sourceID";
        /// <summary>
        /// Stored as bool text, "True" or "False"; HydrateItem and the active branch of
        /// SelectNotebookForGUID treat a node without it as not retired.
        /// </summary>
        public const String NOTEBOOK_RETIRED = "isRetired";
        // database file name
        public const String NOTEBOOKDBNAME = "Notebooks.xml";
        // RTC time 
        public const String NOTEBOOK_RTC = "transferRTCTime";

        #endregion

        /// <summary>
        /// Created on the first CreateInstance call and returned by every later call.
        /// </summary>
        private static NotebookDAL _instance = null;

        #region "Standard Get/Set Properties and DAL functions"
        // constructor
        private NotebookDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        // data access layer - create instance
        public static NotebookDAL CreateInstance()
        {
            // The file name, root, item node and key attribute are fixed here, and the key and IV
            // are set before the instance is first returned, so no caller receives an instance
            // without them.
            if (_instance == null)
            {
                _instance = new NotebookDAL(NOTEBOOKDBNAME, "Notebooks", NOTEBOOK_NODE, NOTEBOOK_ID);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        /// <summary>
        /// Writes each model property into an attribute of the node; numbers, enums and bools are
        /// stored through ToString, so HydrateItem must parse the same text forms. The filename
        /// attribute is written from FriendlyFileName.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode NoteXml, NotebookModel model, bool create)
        {
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_SERIALNO, model.NotebookSerialNo, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_NAME, model.NotebookName, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_FILENAME, model.FriendlyFileName, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_ADDEDDATE, model.DateAddedToLibrary.ToFileTimeUtc().ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_SIZEBYTES, model.SizeInBytes.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_SOURCE, model.NotebookSource.ToString(), create);
            // A null SourceID skips the call, so the node keeps any sourceID it already has, or
            // gets none on create.
            if (model.SourceID != null) BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_SOURCEID, model.SourceID, create);
            if (create)
            {
                // Only on create: the new id is one more than GetMaxID over the owning document,
                // so if it returns 7 the notebook gets 8. The id is also written back into the
                // model so the caller learns it; updates never change the id.
                model.NotebookID = GetMaxID(NoteXml.OwnerDocument) + 1;
                BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_ID, model.NotebookID.ToString(), true);
            }
            
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_RETIRED, model.IsRetired.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_STARTADDRESS, model.StartPageAddress.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_ENDADDRESS, model.EndPageAddress.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, NOTEBOOK_RTC, model.NotebookRTCTime.ToString(), create);    
        }

        /// <summary>
        /// Builds a model from a node, with a fallback wherever a helper returns no value: -1 for
        /// id and size, the current local time for the added date, false for retired, and 0 for
        /// both page addresses and the RTC time.
        /// </summary>
        protected override NotebookModel HydrateItem(XmlNode penXml)
        {
            NotebookModel notebook = new NotebookModel();
            notebook.NotebookSerialNo = GetAttributeString(NOTEBOOK_SERIALNO, penXml);
            notebook.NotebookName = GetAttributeString(NOTEBOOK_NAME, penXml);
            notebook.NotebookID = GetAttributeInt(NOTEBOOK_ID, penXml).GetValueOrDefault(-1);
            notebook.FileName = GetAttributeString(NOTEBOOK_FILENAME, penXml);
            notebook.SourceID = GetAttributeString(NOTEBOOK_SOURCEID, penXml);
            notebook.SizeInBytes = GetAttributeLong(NOTEBOOK_SIZEBYTES, penXml).GetValueOrDefault(-1);
            notebook.DateAddedToLibrary = GetAttributeUTCTime(NOTEBOOK_ADDEDDATE, penXml).GetValueOrDefault(DateTime.Now);
            notebook.NotebookSource = GetAttibuteEnum<NotebookModel.ENoteBookSource>(NOTEBOOK_SOURCE, penXml);
            notebook.IsRetired = GetAttributeBool(NOTEBOOK_RETIRED, penXml).GetValueOrDefault(false);
            notebook.StartPageAddress = GetAttributeULong(NOTEBOOK_STARTADDRESS, penXml).GetValueOrDefault(0);
            notebook.EndPageAddress = GetAttributeULong(NOTEBOOK_ENDADDRESS, penXml).GetValueOrDefault(0);
            notebook.NotebookRTCTime = GetAttributeULong(NOTEBOOK_RTC, penXml).GetValueOrDefault(0);
            return notebook;
        }

        /// <summary>
        /// Returns the first notebook whose serialNo equals paperGUID, whose sourceID equals penID
        /// or is empty, and whose retired state fits the flag, or null when none match; an empty
        /// sourceID therefore matches every pen.
        /// </summary>
        public NotebookModel SelectNotebookForGUID(string penID, string paperGUID, bool isRetired)
        {            
            string query;
            // A bool formats as "True", so the retired branch matches @isRetired='True' exactly;
            // the other branch also accepts nodes with no isRetired attribute, in line with
            // HydrateItem's default of false.
            if (isRetired == true)
            {
                query = String.Format(
                    @"(//{0}//{1}[(@{2}=""{3}"" or @{2}='') and (@{4}=""{5}"") and (@isRetired='{6}')])",
                     /*0*/_rootNode, _itemNode, NOTEBOOK_SOURCEID, penID, NOTEBOOK_SERIALNO, paperGUID, isRetired);
            }
            else
            {
                // For penID "P1" and paperGUID "G1" this yields
                // //Notebooks//Notebook[(@sourceID="P1" or @sourceID='') and (@serialNo="G1") and
                // (@isRetired='False' or not(@isRetired))].
                query = String.Format(
                    @"(//{0}//{1}[(@{2}=""{3}"" or @{2}='') and (@{4}=""{5}"") and (@isRetired='False' or not(@isRetired))])",
                     /*0*/_rootNode, _itemNode, NOTEBOOK_SOURCEID, penID, NOTEBOOK_SERIALNO, paperGUID);
            }
                
            // When several notebooks qualify, only the first in the order SelectMultipleByQuery
            // returns them is used.
            List<NotebookModel> UserGennedList = SelectMultipleByQuery(query);
            if (UserGennedList != null && UserGennedList.Count > 0)
            {
                return UserGennedList[0];
            }
            return null;
        }

        /// <summary>
        /// Tries an exact match on the filename attribute first, then falls back to a substring
        /// test over every notebook.
        /// </summary>
        public NotebookModel SelectNotebookByFileName(string fileName)
        {
            NotebookModel retModel = SelectByField(NOTEBOOK_FILENAME, fileName);
            if (retModel != null) return retModel;

            List<NotebookModel> allModel = SelectAllItems();
            if (allModel != null)
            {
                foreach (NotebookModel model in allModel)
                {                    
                    // The stored name with every '~' removed must appear somewhere in fileName; a
                    // stored "~Notes.pdf" matches "C:\Docs\Notes.pdf". A stored name that is empty
                    // after removal matches any input, and the first qualifying notebook in list
                    // order wins.
                    if (fileName.Contains(model.FileName.Replace("~", "")))
                    {
                        return model;    
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first notebook of the given pen whose start and end page addresses enclose
        /// pageAddress, inclusive at both ends; unlike SelectNotebookForGUID, an empty sourceID
        /// does not match here.
        /// </summary>
        public NotebookModel SelectNotebookByPageAddressAndPenID(UInt64 pageAddress, string penSerial)
        {
            // XPath 1.0 converts both sides of <= and >= to numbers even though the values are
            // quoted, so with start 100 and end 200, page addresses 150 and 200 match and 201 does
            // not.
            string query = String.Format(
		        @"(//{0}//{1}[(@{2}<=""{3}"" and @{4}>=""{3}"") and (@{5}=""{6}"")])",
			    _rootNode, _itemNode, NOTEBOOK_STARTADDRESS, pageAddress, NOTEBOOK_ENDADDRESS, NOTEBOOK_SOURCEID, penSerial);
            List<NotebookModel> UserGennedList = SelectMultipleByQuery(query);
            if (UserGennedList != null && UserGennedList.Count > 0)
            {
                return UserGennedList[0];
            }
            return null;		    
        }        

        /// <summary>
        /// Matches the id attribute as text, so the argument must be the decimal form written by
        /// HydrateItemXmlNode.
        /// </summary>
        public NotebookModel SelectNotebookByID(string notebookID)
        {
            return SelectByField(NOTEBOOK_ID, notebookID);
        }

        /// <summary>
        /// Collects the ids of notebooks whose source is Pen and whose sourceID is penSerial, in
        /// result order; returns null rather than an empty list when the select returns null.
        /// </summary>
        public List<int> SelectNotebookIDsForPen(string penSerial)
        {
            string[] colnames = { NOTEBOOK_SOURCE, NOTEBOOK_SOURCEID };
            List<NotebookModel> models = SelectMultipleByFields(colnames, new String[] { NotebookModel.ENoteBookSource.Pen.ToString(), penSerial }, true);
            if (models == null)
                return null;

            List<int> IDList = new List<int>( models.Count );
            foreach (NotebookModel notebookModel in models)
            {
                IDList.Add(notebookModel.NotebookID);
            }
            return IDList;
        }

        /// <summary>
        /// Same Pen and sourceID filter as SelectNotebookIDsForPen, but returns the models
        /// themselves, or null.
        /// </summary>
        public List<NotebookModel> SelectNotebooksForPen(string penSerial)
        {
            string[] colnames = { NOTEBOOK_SOURCE, NOTEBOOK_SOURCEID };
            List<NotebookModel> models = SelectMultipleByFields(colnames, new String[] { NotebookModel.ENoteBookSource.Pen.ToString(), penSerial }, true);
            if (models == null) 
                return null;
            else return models;
        }

        /// <summary>
        /// Adds isRetired "False" to the pen filter through SelectMultipleByFields, whereas the
        /// query in SelectNotebookForGUID also accepts nodes that lack the attribute.
        /// </summary>
        public List<NotebookModel> SelectActiveNotebooksForPen(string penSerial)
        {
            string[] colnames = { NOTEBOOK_SOURCE, NOTEBOOK_SOURCEID, NOTEBOOK_RETIRED };
            List<NotebookModel> models = SelectMultipleByFields(colnames, new String[] { NotebookModel.ENoteBookSource.Pen.ToString(), penSerial, "False"}, true);
            if (models == null)
                return null;
            else return models; 
        }

        /// <summary>
        /// Empty root element for a new file; its name must equal the Notebooks root passed to the
        /// constructor.
        /// </summary>
        protected override String GetCreateText()
        {
            return @"<Notebooks></Notebooks>";
        }
        #endregion
    }
}
