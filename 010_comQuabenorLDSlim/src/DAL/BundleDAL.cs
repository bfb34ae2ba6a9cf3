/*
 * Reads and writes a bundle database file whose Bundle root holds one entry element per file,
 * keyed by the filename attribute. HydrateItemXmlNode and HydrateItem convert between entry
 * attributes and BundleModel. Four properties expose attributes of the root element itself:
 * CreationDate, FirmwareVersion, Description and FileFormatVersion. Each getter caches its value
 * in a field and, under _bundleLock, loads the file only while that cache is empty. Each setter
 * updates the cache, writes the root attribute and saves the file at once. Every CreateInstance
 * call builds a separate object for the given path, and ImportDB merges entries from another
 * bundle file into this one.
 */
using System;
using System.Xml;
using com.Quabenor.LDSlim.Model;
using System.Threading;
using GARTATRO.LDSlim.Utils;

namespace com.Quabenor.LDSlim.DAL
{
    public class BundleDAL : GenericalDAL<BundleModel>
    {
        /// <summary>
        /// Merges the bundle file at sImportingDB into this DAL's own file, naming the name
        /// attribute and the entry element for both the source and the target side.
        /// </summary>
        public void ImportDB(String sImportingDB)
        {
            this.MergeDBs(sImportingDB, this.DBName, BundleDAL.BUNDLE_NAME, BundleDAL.BUNDLE_NODE, BundleDAL.BUNDLE_NAME,BundleDAL.BUNDLE_NODE, false);
        }
        #region Constants

        public const String BUNDLE_NODE = "entry";
        public const String BUNDLE_FILENAME = "filename";
        public const String BUNDLE_TYPE = "type";
        public const String BUNDLE_SIZE = "size";
        public const String BUNDLE_VERSION = "version";
        public const String BUNDLE_NAME = "name";
        public const String BUNDLE_TRANSFERDATAFROM = "transferDataFromPen";
        public const String BUNDLE_HIDDEN = "isHidden";
        public const String BUNDLE_LOCKED = "isLocked";
        public const String BUNDLE_UPDATED = "updateApplied";
        public const String BUNDLE_UNIQUENAME = "uniqueName";
        public const String BUNDLE_ACTION = "action";
        public const String BUNDLE_GROUPNAME = "groupName";

        #endregion Constants

        #region Fields
        /// <summary>
        /// Cached root-level values. Null or empty means the value has not been read yet, so the
        /// next getter call goes to the file.
        /// </summary>
        private DateTime? m_oCreationDate = null;
        private String m_sFirmwareVersion = "";
        private String _description = "";
        private String _fileFormatVersion = null;
        /// <summary>
        /// Guards the lazy loads in the property getters so that two threads do not read the file
        /// and fill the same cache at the same time.
        /// </summary>
        private Object _bundleLock = new Object();
        #endregion Fields

        #region Constructor

        private BundleDAL(String dbName, String rootNode, String itemNode, String primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        #endregion Constructor

        #region CreateInstance

        /// <summary>
        /// Unlike the other DALs, this caches no instance and sets no encryption key. Each call
        /// wraps the file at DBPath with root Bundle, item node entry and key attribute filename.
        /// </summary>
        public static BundleDAL CreateInstance(String DBPath)
        {
            return new BundleDAL(DBPath, "Bundle", BundleDAL.BUNDLE_NODE, BundleDAL.BUNDLE_FILENAME);
        }

        #endregion CreateInstance

        #region HydrateModel

        /// <summary>
        /// Writes each model field to an entry attribute. Booleans become "True" or "False", and
        /// Action is stored as its integer value; for example, a member whose value is 2 is written
        /// as "2".
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode bundleXml, BundleModel model, Boolean create)
        {
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_FILENAME, model.FileName, create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_TYPE, model.Type, create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_SIZE, model.SizeInBytes.ToString(), create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_VERSION, model.Version, create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_NAME, model.Name, create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_TRANSFERDATAFROM, model.TransferFrom.ToString(), create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_HIDDEN, model.IsHidden.ToString(), create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_LOCKED, model.IsLocked.ToString(), create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_UNIQUENAME, model.UniqueName, create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_ACTION, ((int)model.Action).ToString(), create);
            BaseXMLDAL.ModifyAttribute(bundleXml, BUNDLE_GROUPNAME, model.GroupName, create);
        }

        /// <summary>
        /// filename and name are read without a null check, so an entry missing either one throws
        /// NullReferenceException. Every other attribute is optional and leaves the BundleModel
        /// default when absent.
        /// </summary>
        protected override BundleModel HydrateItem(XmlNode bundleXml)
        {
            BundleModel bundle = new BundleModel();
            
            bundle.FileName = bundleXml.Attributes[BUNDLE_FILENAME].Value;
            if (bundleXml.Attributes[BUNDLE_TYPE] != null)
            {
                bundle.Type = bundleXml.Attributes[BUNDLE_TYPE].Value;
            }
            if (bundleXml.Attributes[BUNDLE_SIZE] != null)
            {
                // Int32.Parse throws on text that is not an integer or that falls outside the
                // Int32 range.
                bundle.SizeInBytes = Int32.Parse(bundleXml.Attributes[BUNDLE_SIZE].Value);
            }
            if (bundleXml.Attributes[BUNDLE_VERSION] != null)
            {
                bundle.Version = bundleXml.Attributes[BUNDLE_VERSION].Value;
            }
            bundle.Name = bundleXml.Attributes[BUNDLE_NAME].Value;
            if (bundleXml.Attributes[BUNDLE_TRANSFERDATAFROM] != null)
            {
                bundle.TransferFrom = Boolean.Parse(bundleXml.Attributes[BUNDLE_TRANSFERDATAFROM].Value);
            }
            if (bundleXml.Attributes[BUNDLE_HIDDEN] != null)
            {
                bundle.IsHidden = Boolean.Parse(bundleXml.Attributes[BUNDLE_HIDDEN].Value);
            }
            if (bundleXml.Attributes[BUNDLE_LOCKED] != null)
            {
                bundle.IsLocked = Boolean.Parse(bundleXml.Attributes[BUNDLE_LOCKED].Value);
            }
            if (bundleXml.Attributes[BUNDLE_UNIQUENAME] != null)
            {
                bundle.UniqueName = bundleXml.Attributes[BUNDLE_UNIQUENAME].Value;
            }
            if (bundleXml.Attributes[BUNDLE_ACTION] != null)
            {
                // The stored integer is cast straight to ActionType, so a number that matches no
                // member still gives an enum value rather than an error.
                bundle.Action = (BundleModel.ActionType)Convert.ToInt32(bundleXml.Attributes[BUNDLE_ACTION].Value);
            }
            if (bundleXml.Attributes[BUNDLE_GROUPNAME] != null)
            {
                bundle.GroupName = bundleXml.Attributes[BUNDLE_GROUPNAME].Value;
            }

            return bundle;
        }

        /// <summary>
        /// The creation date of the bundle database.
        /// </summary>
        public DateTime? CreationDate
        {
            get
            {
                lock (_bundleLock)
                {
                    // Once a date is cached, it is returned without touching the file again. While
                    // the cache stays null, every call reloads the file.
                    if (this.m_oCreationDate == null)
                    {
                        this.loadDB(DBName);
                        if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                        {
                            XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                            String creationDateValue = null;
                            if (currentElem.HasAttribute("CreationDate"))
                            {
                                creationDateValue = currentElem.GetAttribute("CreationDate");
                            }

                            // A missing or empty CreationDate attribute leaves the cache null, so
                            // the property returns null.
                            if (!String.IsNullOrEmpty(creationDateValue))
                            {
                                // ParseStoredDate has to accept whatever StoredDate writes in the
                                // setter, because the two form a round trip through this
                                // attribute.
                                this.m_oCreationDate = ParseStoredDate(creationDateValue);
                            }
                        }
                    }
                    return this.m_oCreationDate;
                }
            }
  
            set
            {
                // A null value only clears the cache. The CreationDate attribute already in the
                // file is left as it is, so the next get reads it back.
                this.m_oCreationDate = value;
                this.loadDB(DBName);
                if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                {
                    XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                    if (m_oCreationDate.HasValue)
                    {
                        String creationDateValue = StoredDate(this.m_oCreationDate.Value);
                        currentElem.SetAttribute("CreationDate", creationDateValue);
                    }

                    // The file is saved even when a null value wrote nothing. Nothing is saved if
                    // the document or its root element is missing.
                    this._CoreXmlDoc.Save(DBName);
                }
            }
        }

        /// <summary>
        /// FirmwareVersion is stored in the bundle database file. BundleDAL
        /// queries stored value in DB if the internal member is empty.
        /// </summary>
        public String FirmwareVersion
        {
            get
            {
                lock (_bundleLock)
                {
                    // An empty string counts as not cached, so a stored value of "" makes every
                    // call reload the file.
                    if (String.IsNullOrEmpty(this.m_sFirmwareVersion))
                    {
                        this.loadDB(DBName);
                        if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                        {
                            XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                            if (currentElem.HasAttribute("FirmwareVersion"))
                            {
                                this.m_sFirmwareVersion = currentElem.GetAttribute("FirmwareVersion");
                            }
                        }
                    }
                    return this.m_sFirmwareVersion;
                }
            }

            set
            {
                this.m_sFirmwareVersion = value;
                this.loadDB(DBName);
                if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                {
                    XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                    currentElem.SetAttribute("FirmwareVersion", m_sFirmwareVersion);
                    this._CoreXmlDoc.Save(DBName);
                }
            }
        }

        /// <summary>
        /// Description is stored in the bundle database file. BundleDAL queries stored value
        /// in DB if the internal member is empty. If the query returns nothing, it uses the
        /// FirmwareVersion value if present, otherwise CreationDate. Otherwise, it returns an
        /// empty string.
        /// </summary>
        public String Description
        {
            get
            {
                lock (_bundleLock)
                {
                    // The fallback texts built below are cached in _description but are never
                    // written to the file.
                    if (String.IsNullOrEmpty(this._description))
                    {
                        this.loadDB(DBName);
                        if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                        {
                            XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                            if (currentElem.HasAttribute("Description"))
                            {
                                this._description = currentElem.GetAttribute("Description");
                                // A Description attribute that exists but is empty does not return
                                // here; it falls through to the firmware and date fallbacks.
                                if (!String.IsNullOrEmpty(this._description))
                                {
                                    return this._description;
                                }
                            }

                            // Example: with no Description attribute and FirmwareVersion="1.2",
                            // the result is "Firmware Version: 1.2". The raw CreationDate text is
                            // used only when FirmwareVersion is absent.
                            if (currentElem.HasAttribute("FirmwareVersion"))
                            {
                                this._description = "Firmware Version: " +
                                    currentElem.GetAttribute("FirmwareVersion");
                            }
                            else if (currentElem.HasAttribute("CreationDate"))
                            {
                                this._description = "CreationDate: " +
                                    currentElem.GetAttribute("CreationDate");
                            }
                        }
                    }
                    // Returns "" when the document is missing or none of the three attributes
                    // gives any text.
                    return this._description;
                }
            }

            set
            {
                // Setting "" writes an empty attribute. The next get treats that as not cached and
                // returns the firmware or date fallback instead.
                this._description = value;
                this.loadDB(DBName);
                if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                {
                    XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                    currentElem.SetAttribute("Description", this._description);
                    this._CoreXmlDoc.Save(DBName);
                }
            }
        }

        public String FileFormatVersion
        {
            get
            {
                lock (_bundleLock)
                {
                    if (String.IsNullOrEmpty(this._fileFormatVersion))
                    {
                        this.loadDB(DBName);
                        if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                        {
                            XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                            if (currentElem.HasAttribute("FileFormatVersion"))
                            {
                                this._fileFormatVersion = currentElem.GetAttribute("FileFormatVersion");
                            }
                        }
                    }
                    // "0" is returned only while the cache is null, meaning nothing has been set
                    // and the file has no FileFormatVersion attribute. An empty cached string
                    // comes back as "".
                    return this._fileFormatVersion ?? "0";
                }
            }

            set
            {
                this._fileFormatVersion = value;
                this.loadDB(DBName);
                if ((this._CoreXmlDoc != null) && (this._CoreXmlDoc.DocumentElement != null))
                {
                    XmlElement currentElem = this._CoreXmlDoc.DocumentElement;
                    currentElem.SetAttribute("FileFormatVersion", this._fileFormatVersion);
                    this._CoreXmlDoc.Save(DBName);
                }
            }
        }

        public BundleModel SelectByFileNameWithoutPath(String filename)
        {
            // The match value is the bare file name with "*" placed in front; SelectByField
            // decides how that value is compared with the stored filename values.
            return SelectByField(BUNDLE_FILENAME, "*" + filename);
        }

        protected override String GetCreateText()
        {
            // Initial content for a new bundle file: an empty Bundle root with none of the four
            // root attributes.
            return "<Bundle></Bundle>";
        }
        #endregion HydrateModel
    }
}
