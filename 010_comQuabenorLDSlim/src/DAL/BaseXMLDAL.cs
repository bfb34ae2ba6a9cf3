using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Security.Cryptography;

using System.Windows.Forms;

using com.Quabenor.LDSlim.Model;
using com.Quabenor.LDSlim.Exceptions;
using com.Quabenor.LDSlim.Utils;

using GARTATRO.Common.Util.Logger;


namespace com.Quabenor.LDSlim.DAL
{
    /// <summary>
    /// This class is the base class for all business entities that read a SlimDB or
    /// an XML setting file.
    /// </summary>
    public abstract class BaseXMLDAL
    {
        #region Local Memebers

        //Events
        public event ModelModifiedEventHandler BeforeModelModified;
        public event ModelModifiedEventHandler AfterModelModified;

        public event DBUpdateEventHandler BeforeDBUpdated;
        public event DBUpdateEventHandler AfterDBUpdated;

        public event DBNotFoundEventHandler DBNotFound;

        //Classes that inherit this can set this variable to
        //the XML file that they access.
        protected string _DBName;
        protected XmlDocument _CoreXmlDoc;

        /// <summary>
        /// Encryption key.
        /// </summary>
        private byte[] _EncKey;

        /// <summary>
        /// Initialization vector.
        /// </summary>
        private byte[] _IVKey;

        /// <summary>
        /// Force database to be reloaded next time _CoreXmlDoc is read.
        /// </summary>
        private bool _forceDBReload = false;

        protected string _xmlFolder = null;


        /// <summary>
        /// Saved documents will always have a encryption(.lsed) version as well
        /// as an xml (.lsxml) version. 
        /// If an encryption key is setup, the encryption will be used to read/write 
        /// the xml file.
        /// If no encryption key is setup, the straight .lsxml file will be used.
        /// </summary>
        public string DBName
        {
            get
            {
                string dbname = Path.GetDirectoryName(_DBName);
                if (_EncKey != null && _EncKey.Length > 0 && _IVKey != null && _IVKey.Length > 0)
                    return Path.Combine(dbname, Path.GetFileNameWithoutExtension(_DBName) + Paths.GetExtension(Paths.SpecialExtension.ENCRYPTED_XML));
                else
                    return Path.Combine(dbname, Path.GetFileNameWithoutExtension(_DBName) + Paths.GetExtension(Paths.SpecialExtension.XML));
            }
            set
            {
                _DBName = Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value));
            }
        }

        /// <summary>
        /// Gets/sets whether database will be reloaded the next time it is accessed.
        /// When set to true, allows DB changes to be made through other processes.
        /// </summary>
        public bool ForceDBReload
        {
            get
            {
                return _forceDBReload;
            }

            set
            {
                _forceDBReload = value;
            }
        }

        /// <summary>
        /// Interface for derived classes to determine how 
        /// the xml document will be populated.
        /// This will clear any current fields and reload from
        /// a passed xml doc.
        /// </summary>
        /// <param name="CoreXmlDoc"></param>
        protected abstract void PopulateCoreFields( XmlDocument coreDoc );

        #endregion

        protected static Object updateLock = new Object();

        #region Constructors

        protected BaseXMLDAL()
        {
            _xmlFolder = Paths.GetFolder(Paths.SpecialFolder.XML);
        }
        #endregion


        #region Protected Methods

        /// <summary>
        /// Raises Before model modified event.
        /// </summary>
        /// <param name="updatingModel"></param>
        protected void OnBeforeModelModified(BaseModel updatingModel, UpdateType updateType)
        {
            if (BeforeModelModified != null)
            {
                BeforeModelModified.Invoke(updatingModel, updateType);
            }
        }


        /// <summary>
        /// Raises On after model is modiified.
        /// </summary>
        /// <param name="updatingModel"></param>
        protected void OnAfterModelModified(BaseModel updatingModel, UpdateType updateType)
        {
            if (AfterModelModified != null)
            {
                AfterModelModified.Invoke(updatingModel, updateType);

            }
        }

        /// <summary>
        /// Raises before DB is updated event.
        /// </summary>
        protected void OnBeforeDBUpdated()
        {
            if (BeforeDBUpdated != null)
            {
                BeforeDBUpdated.Invoke();
            }
        }

        /// <summary>
        /// Raises after DB is updated event.
        /// </summary>
        protected void OnAfterDBUpdated()
        {
            if (AfterDBUpdated != null)
            {
                AfterDBUpdated.Invoke();
            }
        }

        /// <summary>
        /// Invoked when a Database is attempted to loaded, but not found.
        /// 
        /// String returned out is the text of the xml database file. If this is all
        /// we wish to do, we can simply return.
        /// 
        /// By returning true, we will attempt to load this database one again. The callback
        /// should have addressed the permissions/access issues this can cause.
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        protected void OnDBNotFound(string database, out string CreateDatabaseText)
        {
            CreateDatabaseText = "";
            if (DBNotFound != null)
            {
                DBNotFound.Invoke(database, out CreateDatabaseText);
            }
        }

        //Reads/Writes xml doc to stream
        private void SaveDocToStream(Stream outStream, XmlDocument doc, string filename)
        {
            //Save Xml Doc
            if (doc == null)
                return;
            bool docSaved = false;
            for (int i = 0; i < 200; ++i)
            {
                try
                {
                    doc.Save(outStream);
                    docSaved = true;
                }
                catch (IOException ex)
                {
                    Logger.LogError("IOException saving " + filename + " : " + ex.Message);
                    Thread.Sleep(10);
                    continue;
                }
                break;
            }
            if (!docSaved)
            {
                Logger.LogError("IOException saving " + filename);
                throw new IOException("Error saving " + filename);
            }
        }

        /// <summary>
        /// Write the _CoreXmlDoc to the filename.
        /// </summary>
        /// <param name="filename"></param>
        private void SaveXMLDocument(string filename, XmlDocument doc)
        {
            lock (DBReadWriteLock)
            {
                Stream outStream = null;
                bool outOpened = false;
                for (int i = 0; i < 200; ++i)
                {
                    try
                    {
                        outStream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                        outOpened = true;
                        break;
                    }
                    catch (IOException ex)
                    {
                        Logger.LogError("IOException opening " + filename + " : " + ex.Message);
                        Thread.Sleep(10);
                        continue;
                    }
                }
                if (!outOpened)
                {
                    Logger.LogError("IOException opening " + filename);
                    throw new IOException("Error opening " + filename);
                }

                if (_EncKey != null && _EncKey.Length > 0 && _IVKey != null && _IVKey.Length > 0)
                {
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                    ICryptoTransform ict = des.CreateEncryptor(_EncKey, _IVKey);
                    CryptoStream cs = new CryptoStream(outStream, ict, CryptoStreamMode.Write);

                    SaveDocToStream(cs, _CoreXmlDoc, filename);

                    // Close the streams in the proper order.
                    cs.Flush();
                    cs.Close();
                    cs.Dispose();
                }
                else
                {
                    SaveDocToStream(outStream, _CoreXmlDoc, filename);

                    //Close streams
                    outStream.Flush();
                    outStream.Close();
                    outStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads xml document with filename.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool LoadXMLDocument(string filename, XmlDocument doc)
        {
            bool loadOK = true;

            lock (DBReadWriteLock)
            {
                //Open stream.
                Stream inStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None);

                try
                {
                    if (_EncKey != null && _EncKey.Length > 0 && _IVKey != null && _IVKey.Length > 0)
                    {
                        //Setup decryptor.
                        DESCryptoServiceProvider des = new DESCryptoServiceProvider(); ;
                        des.BlockSize = 64;

                        ICryptoTransform ict = des.CreateDecryptor(_EncKey, _IVKey);

                        CryptoStream cs = new CryptoStream(inStream, ict, CryptoStreamMode.Read);

                        //Load Xml Doc
                        try
                        {
                            _CoreXmlDoc.Load(cs);
                        }
                        finally
                        {
                            cs.Close();
                            cs.Dispose();
                        }
                    }
                    else
                        _CoreXmlDoc.Load(inStream);
                }
                catch (XmlException xmlx)
                {
                    loadOK = false;

                    Logger.LogError("System.Xml.XmlException in BaseXMLDAL.LoadXMLDocument() " 
                        + Path.GetFileName(filename) + " " + xmlx.Message);

                    return loadOK;
                }
                catch (Exception e)
                {
                    if (filename.ToLower().Contains("application.lsed") || filename.ToLower().Contains("user.lsed") )
                    {
                        Logger.LogError("Exception in BaseXMLDAL.LoadXMLDocument() " + Path.GetFileName(filename) + " " + e.Message);
                        return false;
                    }
                    else
                        throw e;
                }
                finally
                {
                    inStream.Close();
                    inStream.Dispose();
                }
            }
            return true;
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// Merge records from srcDb into the destinationDb.
        /// </summary>
        /// <param name="srcDB"></param>
        /// <param name="DestinationDB"></param>
        /// <param name="srcPrimaryKeyTag"></param>
        /// <param name="sChildNode"></param>
        /// <param name="primaryKeyTag"></param>
        /// <param name="OverwriteDestMatches"></param>
        protected virtual void MergeDBs(string srcDB, string DestinationDB, string srcPrimaryKeyTag, string sSrcChildNode,
            string DestPrimaryKeyTag, string sDestChildNode, bool OverwriteDestMatches)
        {
            this.ForceDBReload = true;

            try
            {
                this.loadDB(srcDB, null);
            }
            catch (DatabaseNotFoundException e)
            {
                Logger.LogError("Database not found '" + e.Message + "'.");
                return;
            }

            XmlDocument xmlSrcDoc = this._CoreXmlDoc;

            try
            {
                this.loadDB(DestinationDB, null);
            }
            catch (DatabaseNotFoundException e)
            {
                Logger.LogError("Database not found '" + e.Message + "'.");
                return;
            }
            XmlDocument xmlDestDoc = this._CoreXmlDoc;

            int updated = 0;
            int notupdated = 0;
            int added = 0;
            int i = 0;

            // Read all Source elements.
            XmlNodeList xmlSrcNL = xmlSrcDoc.DocumentElement.SelectNodes(sSrcChildNode);

            XmlNode currentDestNode = xmlDestDoc.DocumentElement;

            int currentDestNodeCount = currentDestNode.ChildNodes.Count;
            int totalSrcNodes = xmlSrcNL.Count;

            #region Itterate all srcNodes importing into destiation node.

            foreach (XmlNode srcNode in xmlSrcNL)
            {
                i++;

                //Check for existence of this model in the destination document.
                XmlAttribute att = srcNode.Attributes[srcPrimaryKeyTag];

                string pVal = null;
                if (att != null)
                {
                    pVal = att.Value;
                }

                if (!string.IsNullOrEmpty(pVal))
                {
                    XmlNode destNode = xmlDestDoc.SelectSingleNode("//" + sDestChildNode + "[@" + DestPrimaryKeyTag + "=" + ToXPathLiteral(pVal) + "]");

                    // If already exists and overwrite is set:
                    if (destNode != null)
                    {
                        if (OverwriteDestMatches)
                        {
                            // Import new node.
                            XmlNode parent = destNode.ParentNode;
                            parent.RemoveChild(destNode);
                            parent.AppendChild(xmlDestDoc.ImportNode(srcNode, true));

                            updated++;
                        }
                        else
                        {
                            notupdated++;
                        }
                    }
                    else
                    {
                        // Insert new node.
                        currentDestNode.AppendChild(xmlDestDoc.ImportNode(srcNode, true));
                        added++;
                    }
                }
                currentDestNodeCount = currentDestNode.ChildNodes.Count;
            
            
                SaveXMLDocument(DestinationDB, xmlDestDoc); // save the file in case something goes wrong with the next one            
            }

            #endregion
        }

        /// <summary>
        /// Builds an XPath string literal for the given value, whatever quotes it holds.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }




        /// <summary>
        /// LoadDB loads filebased DB into memory.
        /// </summary>
        public void LoadDB()
        {
            loadDB(this.DBName);
        }

        /// <summary>
        /// LoadDB loads filebased DB into memory.
        /// 
        /// Passed an initial database string, if database not found event
        /// is hooked, this will be the new database creation text.
        /// </summary>
        protected void loadDB(string fileName, string InitialDatabaseText)
        {
            if (_forceDBReload == false)
            {
                if (_CoreXmlDoc != null)
                {
                    return;
                }
            }
            _CoreXmlDoc = new XmlDocument();
            _CoreXmlDoc.XmlResolver = null;

            bool loop = true;
            while (loop)
            {
                //Load Xml DB.
                if (File.Exists(fileName))
                {
                    if( LoadXMLDocument(fileName, _CoreXmlDoc) )
                    {
                        PopulateCoreFields(_CoreXmlDoc);
                        return;
                    }
                    else
                    {
                        //If unable to load the Xml Document String. Rename the document
                        //so it will show up as a new doc.

                        string extension = Path.GetExtension(fileName);
                        int counter = 0;
                        while (File.Exists(fileName + "_Fail" + (++counter) + extension)) { } ;//If file exists, continue to try and try
                        File.Move(fileName, fileName + "_Fail" + (counter) + extension);

                        Logger.LogError("Error opening file: " + fileName);
                        Logger.LogError("Backing up file as: " + fileName + "_Fail" + (counter) + extension);
                    }
                }

                //If document not found. 
                //Trigger database not found event, allow client to take
                //some action to solve this problem.

                //If no Hooks, loop false and throw error.
                if (DBNotFound == null)
                {
                    loop = false;
                }
                else
                {
                    Delegate[] delList = DBNotFound.GetInvocationList();
                    foreach (Delegate d in delList)
                    {
                        DBNotFoundEventHandler notFoundHandler = (DBNotFoundEventHandler)d;

                        string NewDatabaseText;
                        loop = notFoundHandler.Invoke(fileName, out NewDatabaseText);
                        if (!string.IsNullOrEmpty(NewDatabaseText))
                        {
                            InitialDatabaseText = NewDatabaseText;
                        }

                        if (loop)
                        {
                            break;
                        }
                    }
                }

                //Create if InitialDatabaseText passed, load again if
                //a handler returned true, otherwise throw not found exception.
                if (loop || !string.IsNullOrEmpty(InitialDatabaseText))
                {
                    //Create default datbase.
                    if (!string.IsNullOrEmpty(InitialDatabaseText))
                    {
                        _CoreXmlDoc.LoadXml(InitialDatabaseText);

                        try
                        {
                            if( !Directory.Exists( Path.GetDirectoryName( fileName ) ) )
                                Directory.CreateDirectory( Path.GetDirectoryName( fileName ) );

                            this.SaveXMLDocument(fileName, _CoreXmlDoc);
                        }
                        catch (IOException)
                        {
                            throw new DatabaseNotFoundException("Unable to create:" + fileName);
                        }
                        PopulateCoreFields(_CoreXmlDoc);
                        break;
                    }
                    else
                    {
                        continue; //The handler addressed the access: load again.
                    }
                }
                else
                {
                    throw new DatabaseNotFoundException(fileName);
                }
            }
        }

        public virtual void SaveDB()
        {
            SaveXMLDocument(DBName, _CoreXmlDoc);
        }

        public virtual void SaveDB(string fileName)
        {
            SaveXMLDocument(fileName, _CoreXmlDoc);
        }


        /// <summary>
        /// Gets/sets the encryption key to be used.
        /// </summary>
        /// <param name="encKey"></param>
        public virtual void SetEncryptKey(byte[] encKey)
        {
            _EncKey = encKey;
        }
        /// <summary>
        /// Gets/sets the encryption key to be used.
        /// </summary>
        /// <param name="encKey"></param>
        public virtual byte[] GetEncryptKey()
        {
            return _EncKey;
        }

        /// <summary>
        /// Gets/sets the initialization vector to be used.
        /// </summary>
        /// <param name="iv"></param>
        public virtual void SetEncryptIV(byte[] iv)
        {
            _IVKey = iv;
        }
        /// <summary>
        /// Gets/sets the initialization vector to be used.
        /// </summary>
        /// <param name="encKey"></param>
        public virtual byte[] GetEncryptIV()
        {
            return _IVKey;
        }


        /// <summary>
        /// Invoke to load a filebased XML. Use LoadDB () until updated
        /// </summary>
        protected virtual void loadDB(string fileName)
        {
            loadDB(fileName, null);
        }

        #endregion

        #region Public Methods

        #region Callback Delegates

        //Triggered any time a model is about to be modified.
        public delegate void ModelModifiedEventHandler(BaseModel updatingModel, UpdateType updateType);
        public enum UpdateType : int
        {
            Created,
            Deleted,
            Modified

        }

        //Events hooked to DBUpdate events.
        public delegate void DBUpdateEventHandler();

        /// <summary>
        /// Return true to have the database load process begin again.
        /// Database not found event is triggered when a xml database is not
        /// found at the expected location.
        /// </summary>
        /// <param name="database"></param>
        public delegate bool DBNotFoundEventHandler(string database, out string CreateDatabaseText);

        #endregion




        /// <summary>
        /// Updates a data store with the xml date for a given model.
        /// </summary>
        /// <param name="model"></param>
        protected void UpdateModel(BaseModel model, XmlDocument penDoc)
        {
            //Check for changes attached to model's state.
            //Flags are set when new objects are created

            //Deleted before Modified in case something is deleted then modified.
            if (model.IsDeleted)
            {
                OnBeforeModelModified(model, UpdateType.Deleted);

                //---------------------------------------------
                onDeleteModel(penDoc, model);
                //---------------------------------------------

                model.IsDeleted = false;            //Reset state

                OnAfterModelModified(model, UpdateType.Deleted);

            }

            if (model.IsModified || model.IsNew)
            {
                UpdateType update;

                if (model.IsModified)
                    update = UpdateType.Modified;
                else
                    update = UpdateType.Created;

                OnBeforeModelModified(model, update);

                //---------------------------------------------
                update = onUpdateModel(penDoc, model);
                //---------------------------------------------

                //Update model state.
                model.IsNew = false;            //Reset state
                model.IsModified = false;       //Reset state

                OnAfterModelModified(model, update);
            }
        }

        /// <summary>
        /// onUpdateModel is invoked when a model is modified. It should contain all code
        /// necessary to create or update the document tree representing the model taht is
        /// being modified.
        /// </summary>
        /// <param name="?"></param>
        /// <param name="?"></param>
        /// <returns></returns>
        protected abstract BaseXMLDAL.UpdateType onUpdateModel(XmlDocument penDoc, BaseModel model);

        /// <summary>
        /// onDeleteModel is invoked when a model is deleted.  It should remove all traces of
        /// the model in the document tree being modified.
        /// </summary>
        /// <param name="model"></param>
        protected abstract void onDeleteModel(XmlDocument penDoc, BaseModel model);


        #endregion

        protected static void ModifyAttribute(XmlNode node, string attribute, string value, bool create)
        {
            XmlAttribute att;


            if (create)
            {
                att = node.OwnerDocument.CreateAttribute(attribute);
                node.Attributes.Append(att);
            }
            else
            {
                att = node.Attributes[attribute];

            }

            if (att == null)
            {
                att = node.OwnerDocument.CreateAttribute(attribute);
                node.Attributes.Append(att);
            }

            att.Value = value;
        }

        protected static void DoDeleteModel(XmlNode rootNode, string selectNodeQry)
        {
            XmlNode removeNode = rootNode.SelectSingleNode(selectNodeQry);
            if (removeNode != null)
            {
                XmlNode parentNode = removeNode.ParentNode;
                parentNode.RemoveChild(removeNode);
            }
        }


        private readonly object DBReadWriteLock = new object();

        public const int SUCCESS = 0;
        public const int DATABASE_NODATA_PROVIDED = 8000;
        public const int DATABASE_IOERROR = 8001;
    }
}
