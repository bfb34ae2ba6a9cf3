/*
 * Stores PenCacheModel records as Item elements under a CacheItems root in PenCache.xml.
 * CreateInstance builds a single shared instance, registers CacheDBNotFound for the DBNotFound
 * event and sets the encryption key and IV. HydrateItemXmlNode and HydrateItem convert between a
 * model and a node's attributes.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.LDSlim.Model;
using System.Xml;

namespace com.Quabenor.LDSlim.DAL
{
    public class PenCacheDAL : GenericalDAL<PenCacheModel>
    {
        public const string DBNAME = "PenCache.xml";
        public const string CACHE_ID = "id";
        public const string CACHE_FILENAME = "filename";
        public const string CACHE_GUID = "guid";
        public const string CACHE_PENID = "penSerial";
        public const string CACHE_APPNAME = "application";
        public const string CACHE_TRANSFERTIME = "rtcTime";
        public const string CACHE_TYPE = "type";
        /// <summary>
        /// Root element text, used both by GetCreateText and by CacheDBNotFound.
        /// </summary>
        public const string CACHEROOT = @"<CacheItems></CacheItems>";

        private static PenCacheDAL _instance = null;
        // data access layer - create instance
        public static PenCacheDAL CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new PenCacheDAL(DBNAME, "CacheItems", "Item", CACHE_ID);
                // Subscribed only when the instance is first built, so the handler is attached
                // once.
                _instance.DBNotFound += new DBNotFoundEventHandler(CacheDBNotFound);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });                
            }
            return _instance;
        }

        // we assume the cache will not have been created 
        private static bool CacheDBNotFound(string database, out string CreateDatabaseText)
        {
            // Hands back the empty CacheItems document as the text for a new database and returns
            // false.
            CreateDatabaseText = CACHEROOT;
            return false;
        }

        /// <summary>
        /// Constructor made private to enforce singleton pattern
        /// </summary>
        private PenCacheDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)            
        {            
            
        }

        /// <summary>
        /// Writes the model's fields as attributes; ExtractType is stored by enum name so that
        /// HydrateItem can read it back with Enum.Parse.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode NoteXml, PenCacheModel model, bool create)
        {
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_FILENAME, model.ExtractedFilePath, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_TYPE, model.ExtractType.ToString(), create);
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_GUID, model.GUID, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_PENID, model.PenSerial, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_APPNAME, model.Application, create);
            BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_TRANSFERTIME, model.TransferTime.ToString(), create);
            if (create)
            { 
                // On create only, the id is one more than GetMaxID over the owning document; it is
                // written to the node alone, and model.ID is not updated here.
                BaseXMLDAL.ModifyAttribute(NoteXml, CACHE_ID, ( GetMaxID(NoteXml.OwnerDocument ) + 1 ).ToString(), true);
            }
        }

        /// <summary>
        /// A missing type attribute leaves ExtractType at its default, Unknown, and a type value
        /// that names no EExtractType member makes Enum.Parse throw. A missing id or transfer time
        /// becomes 0.
        /// </summary>
        protected override PenCacheModel HydrateItem(XmlNode penXml)
        {
            PenCacheModel cacheItem = new PenCacheModel();
            cacheItem.ExtractedFilePath = GetAttributeString(CACHE_FILENAME, penXml);            
            if (penXml.Attributes[CACHE_TYPE] != null)
            {
                cacheItem.ExtractType = (PenCacheModel.EExtractType)Enum.Parse(typeof(PenCacheModel.EExtractType), penXml.Attributes[CACHE_TYPE].Value);
            }
            cacheItem.GUID = GetAttributeString(CACHE_GUID, penXml);
            cacheItem.ID = GetAttributeInt(CACHE_ID, penXml).GetValueOrDefault(0);
            cacheItem.PenSerial = GetAttributeString(CACHE_PENID, penXml);
            cacheItem.Application = GetAttributeString(CACHE_APPNAME, penXml);
            cacheItem.TransferTime = GetAttributeULong(CACHE_TRANSFERTIME, penXml).GetValueOrDefault(0);
            return cacheItem;
        }

        protected override String GetCreateText()
        {
            return CACHEROOT;
        }
    }
}
