/*
 * Provides a generic XML-file store for one model type: a derived class names the root element,
 * the item element and the primary-key attribute, and supplies the create text and the two hydrate
 * methods that map between models and XML nodes. Reads load the file through loadDB, select nodes
 * with XPath built from field/value pairs, and turn each selected node into a model with
 * HydrateItem. Writes load the file, hand each model to the inherited two-argument UpdateModel and
 * save the file, between the before- and after-update notifications. onUpdateModel and
 * onDeleteModel find an item's node by its escaped primary key and then create, rewrite or remove
 * it while holding updateLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using com.Quabenor.LDSlim.Exceptions;
using com.Quabenor.LDSlim.Model;
using GARTATRO.Common.Util.Logger;

namespace com.Quabenor.LDSlim.DAL
{
    /// <summary>
    /// This is an intermediate class, so that you can create any number of XMLDALs for models.
    ///  To add a new model, simply define a new class like this:
    /// 
    /// public class NewThingDAL : GenericalDAL&lt;NewThingModel&gt; 
    /// { 
    /// } 
    /// 
    /// You need to implement GetCreateText, HydrateItemXmlNode and HydrateItem for your model.
    /// 
    /// </summary>
    public abstract class GenericalDAL<ModelType> : FieldParsingBaseDAL where ModelType : BaseModel
    {
        #region constants
        /// <summary>
        /// Name of the attribute on the document's root element that carries the database version
        /// string.
        /// </summary>
        public const string DATABASE_VERSION = "dbVersion";
        #endregion constants

        #region fields

        private string _DBVersion;

        /// <summary>
        /// Element name of one stored item; when null, the root elements themselves are treated as
        /// the items, and creating or deleting items throws.
        /// </summary>
        protected string _itemNode;
        /// <summary>
        /// Attribute compared against the model's primary key string in the update and delete
        /// queries.
        /// </summary>
        protected string _primaryKeyAttribute;
        /// <summary>
        /// Element name that opens most queries; new item nodes are appended under the first
        /// element with this name.
        /// </summary>
        protected string _rootNode;

        #endregion fields

        #region structors

        #region dbversion
        /// <summary>
        /// Returns the XML that starts a new database file; a null or empty result makes the
        /// not-found handler return false.
        /// </summary>
        protected abstract string GetCreateText();

        public string DBVersion
        {
            get { return _DBVersion; }
            set { _DBVersion = value; }
        }

        /// <summary>
        /// A null document leaves the previous version untouched, and a missing or empty attribute
        /// is read as "1.0".
        /// </summary>
        protected override void PopulateCoreFields(XmlDocument CoreDoc)
        {            
            if (CoreDoc == null || CoreDoc.DocumentElement == null)
            {
                return;
            }
            _DBVersion = GetAttributeString(DATABASE_VERSION, CoreDoc.DocumentElement);
            if (string.IsNullOrEmpty(_DBVersion))
            {
                _DBVersion = "1.0";
            }
        }
        #endregion dbversion

        /// <summary>
        /// This function must be called by the inheriting class to create the factory. 
        /// dbName = the name of the db to be opened or created.  
        ///  rootNode = the base level node. 
        /// itemNode = the node name that holds the individual items. 
        /// primaryKeyAttribute = the primary key attribute. 
        ///   
        /// </summary>
        protected GenericalDAL(string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
        {
            // Places the file in the shared _xmlFolder; the five-argument constructor below takes
            // the folder explicitly instead.
            DBName = Path.Combine(_xmlFolder, dbName);

            _rootNode = rootNode;
            _itemNode = itemNode;
            _primaryKeyAttribute = primaryKeyAttribute;

            // When the file is missing, this handler hands back the text from GetCreateText as the
            // content for a new database.
            DBNotFound += GenericalDAL_DBNotFound;
        }

        bool GenericalDAL_DBNotFound(string database, out string CreateDatabaseText)
        {            
            string createText = GetCreateText();

            CreateDatabaseText = createText;


            // False tells the caller that there is no create text for this model.
            if (string.IsNullOrEmpty(createText)) return false;
            return true;
        }



        protected GenericalDAL(string dbFolder, string dbName, string rootNode, string itemNode, string primaryKeyAttribute)
        {
            DBName = Path.Combine(dbFolder, dbName);

            _rootNode = rootNode;
            _itemNode = itemNode;
            _primaryKeyAttribute = primaryKeyAttribute;

            DBNotFound += GenericalDAL_DBNotFound;
        }


        #endregion structors

        #region utils

        /// <summary>
        /// Counts every child node of the first root element found relative to the given node, so
        /// comment or text nodes are counted too; no root element gives 0.
        /// </summary>
        protected int GetCount(XmlNode penDoc)
        {
            XmlNode groupsNode = penDoc.SelectSingleNode(_rootNode);

            if (groupsNode == null)
            {
                return 0;
            }

            return groupsNode.ChildNodes.Count;
        }

        protected int GetMaxID(XmlNode penDoc)
        {
            // Picks the id attribute that is not less than or equal to any sibling item's id, that
            // is, strictly greater than every other id. With ids 3, 7 and 5, only 7 passes both
            // tests and 7 is returned; with no items the query finds nothing and 0 is returned.
            string query = string.Format("//{0}/{1}/@id[not(. <= ../preceding-sibling::{1}/@id) and not(. <=../following-sibling::{1}/@id)]", _rootNode, _itemNode);
            XmlNode node = penDoc.SelectSingleNode(query);

            if (node == null)
            {
                return 0;
            }

            // int.Parse throws if the selected id is not an integer.
            return int.Parse(node.Value);
        }

        /// <summary>
        /// Quotes a value as an XPath string literal. Double quotes are used if the value has none,
        /// else single quotes; if it has both, it is split around each double quote: a"b'c becomes
        /// concat("a", '"', "b'c"). Null becomes the empty literal "".
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null) return "\"\"";
            if (!value.Contains("\"")) return "\"" + value + "\"";
            if (!value.Contains("'")) return "'" + value + "'";
            return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
        }

        #endregion utils

        #region methods

        /// <summary>
        /// Returns DATABASE_NODATA_PROVIDED for null, DATABASE_IOERROR when the file is missing or
        /// cannot be written, otherwise SUCCESS.
        /// </summary>
        public int UpdateModel(ModelType item)
        {
            if (item == null)
            {
                return DATABASE_NODATA_PROVIDED;
            }
            // Listeners are notified before the file is loaded, whereas UpdateModels loads first
            // and notifies afterwards.
            OnBeforeDBUpdated();

            try
            {
                loadDB(DBName);
            }
            catch (DatabaseNotFoundException dEx)
            {
                Logger.LogError("Database not found '" + dEx.Message + "'.");
                return DATABASE_IOERROR;
            }

            try
            {
                // An access or IO failure while applying or saving returns DATABASE_IOERROR
                // without calling OnAfterDBUpdated.
                UpdateModel(item, _CoreXmlDoc);
                SaveDB(DBName);
            }
            catch (UnauthorizedAccessException)
            {
                return DATABASE_IOERROR;
            }
            catch (IOException)
            {
                return DATABASE_IOERROR;
            }

            OnAfterDBUpdated();
            return SUCCESS; //everything is fine
        }

        public int UpdateModels(List<ModelType> items)
        {
            if (items == null)
            {
                return DATABASE_NODATA_PROVIDED;
            }

            try
            {
                loadDB(DBName);
            }
            catch (DatabaseNotFoundException dEx)
            {
                Logger.LogError("Database not found '" + dEx.Message + "'.");
                return DATABASE_IOERROR;
            }

            OnBeforeDBUpdated();
            // Every model is applied to the same in-memory document, and the file is saved only
            // once, after the loop.
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                UpdateModel(item, _CoreXmlDoc);
            }

            SaveDB(DBName);
            OnAfterDBUpdated();
            return SUCCESS; //everything is fine
        }

        public ModelType SelectSingleItem()
        {
            return SelectSingleItem(0);
        }

        /// <summary>
        /// Position indexes the list from SelectAllItems, which is in reverse document order, so 0
        /// is the last item element in the file; an index at or past the end returns null.
        /// </summary>
        public ModelType SelectSingleItem(int Position)
        {
            List<ModelType> list = SelectAllItems();
            if (list == null || list.Count == 0)
            {
                return null;
            }
            else if (Position >= list.Count)
            {
                return null;
            }
            else
            {
                return list[Position];
            }

        }

        public List<ModelType> SelectAllItems()
        {
            try
            {
                loadDB(DBName, null);
            }
            catch (DatabaseNotFoundException dEx)
            {
                Logger.LogError("Database Not found '" + dEx.Message + "'.");
                return null;
            }

            //there are case where the items are on the first level (no parent)
            XmlNodeList items;
            // With no item element name, every element named like the root counts as one item.
            if (_itemNode == null)
            {
                items = _CoreXmlDoc.SelectNodes("//" + _rootNode);
            }
            else
            {
                items = _CoreXmlDoc.SelectNodes("//" + _itemNode);
            }
            if (items == null) return null; //no items in the DB

            List<ModelType> returnItems = new List<ModelType>();
            // Walks the nodes from last to first, so the returned list is in reverse document
            // order.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                XmlNode noteXml = items[i];

                try
                {
                    ModelType CurrentItem = HydrateItem(noteXml);
                    returnItems.Add(CurrentItem);
                }
                // only an entry whose own data cannot be read is removed
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is NullReferenceException)
                {
                    Logger.LogError("Invalid Entry found in Database, Removing. Error :'" + ex.Message + "', Entry:" + noteXml.OuterXml);
                    // A bad entry is detached from its parent and the file is saved at once, so it
                    // is not read again; exceptions of other types propagate to the caller.
                    noteXml.ParentNode.RemoveChild(noteXml);
                    SaveDB();
                }
            }
            return returnItems;
        }

        /// <summary>
        /// Returns the first item whose attribute matches, under the wildcard rules of
        /// ParseItemValueString; null when nothing matches.
        /// </summary>
        public ModelType SelectByField(string Field, string value)
        {
            List<ModelType> items = SelectMultipleByFields(new string[] { Field }, new string[] { value }, true);
            if (items == null || items.Count < 1) return null;
            return items[0];
        }

        /// <summary>
        /// Every field condition must hold at once; null when nothing matches or either array is
        /// null or empty.
        /// </summary>
        public ModelType SelectByFields(string[] fields, string[] values)
        {
            List<ModelType> items = SelectMultipleByFields(fields, values, true);
            if (items != null && items.Count > 0)
            {
                return items[0];
            }

            return null;
        }

        public List<ModelType> SelectMultipleByQuery(string Query)
        {
            return SelectMultipleByQuery(Query, null);
        }

        private static void AddSortToXpath(ref XPathExpression exp, string sortOrder)
        {
            // Sorts the selected nodes ascending by the string value of the sortOrder expression,
            // compared as text.
            exp.AddSort(sortOrder
                , XmlSortOrder.Ascending
                , XmlCaseOrder.None
                , ""
                , XmlDataType.Text);
        }
        public List<ModelType> SelectMultipleByQuery(string Query, string sortOrder)
        {
            try
            {
                loadDB(DBName, null);
            }
            catch (DatabaseNotFoundException dEx)
            {
                Logger.LogError("Database Not found '" + dEx.Message + "'");
                return null;
            }

            try
            {
                XPathExpression exp;
                exp = XPathExpression.Compile(Query);
                if (!String.IsNullOrEmpty(sortOrder))
                {
                    AddSortToXpath(ref exp, sortOrder);
                }
                XPathNavigator navigator = _CoreXmlDoc.CreateNavigator();
                XPathNodeIterator iterator = navigator.Select(exp);
                // No match returns null rather than an empty list.
                if (iterator == null || iterator.Count == 0) return null;
                List<ModelType> items = new List<ModelType>(iterator.Count);
                while (iterator.MoveNext())
                {
                    // Only element nodes are hydrated, so a query selecting attributes or text
                    // yields an empty list.
                    if (iterator.Current.NodeType == XPathNodeType.Element)
                    {
                        XmlElement itemElement = (XmlElement)iterator.Current.UnderlyingObject;
                        ModelType item = HydrateItem(itemElement);
                        items.Add(item);
                    }
                }
                return items;
            }
            catch (Exception e)
            {
                // Any failure, including an invalid query or an exception from HydrateItem, is
                // logged and returns null.
                Logger.LogError(e);
                return null;
            }
        }

        public BindingList<ModelType> ConvertToBindingList(List<ModelType> srcList, BaseXMLDAL srcDAL)
        {
            return ConvertToBindingList(srcList, srcDAL, null);
        }

        public BindingList<ModelType> ConvertToBindingList(List<ModelType> srcList, BaseXMLDAL srcDAL, ISynchronizeInvoke syncObject)
        {
            var list = new XMLBoundList<ModelType>(srcList);
            list.RaiseListChangedEvents = true;
            list.AllowNew = true;
            list.AllowRemove = true;
            list.syncHandle = syncObject;

            // Subscribes the new list to the source DAL's AfterModelModified event; removing first
            // keeps the handler from being attached twice.
            srcDAL.AfterModelModified -= list.ModelModifiedEventHandler;
            srcDAL.AfterModelModified += list.ModelModifiedEventHandler;

            return list;
        }

        #region queries
        /// <summary>
        /// Turns one field/value pair into an XPath predicate: "*" means the attribute is
        /// non-empty, "*suffix" means it ends with suffix, "#n" means its length is at least n, and
        /// anything else is an exact match.
        /// </summary>
        private static string ParseItemValueString(string field, string value)
        {
            if (value == "*")
            {
                return string.Format("string-length(@{0})>0", field);
            }
            else if (value.StartsWith("*"))
            {
                string data = value.Substring(1, value.Length - 1);
                // Ends-with test: for name="xyzabc" and value "*abc", the substring starts at 6 -
                // 3 + 1 = 4, runs for 3 characters and gives "abc", which matches.
                return string.Format("substring(@{0}, string-length(@{0}) - string-length({1}) + 1, string-length({1})) ={1}", field, ToXPathLiteral(data));
            }
            else if (value.StartsWith("#"))
            {
                string strSize = value.Replace("#", "");
                // Every '#' is removed, so "#5" yields string-length(@field)>="5", which XPath
                // compares as a number.
                return string.Format("string-length(@{0})>={1}", field, ToXPathLiteral(strSize));
            }
            else
            {
                return string.Format("@{0}={1}", field, ToXPathLiteral(value));
            }
        }

        public List<ModelType> SelectMultipleByFields(string[] fields, string[] Values, bool useAndInsteadOfOr)
        {
            return SelectMultipleByFields(fields, Values, useAndInsteadOfOr, null);
        }
        public List<ModelType> SelectMultipleByFields(string[] fields, string[] Values, bool useAndInsteadOfOr, string sortOrder)
        {
            string Query = "";

            if (fields == null || fields.Length < 1 || Values == null || Values.Length < 1) return null;
            if (fields.Length != Values.Length)
            {
                // Arrays of different lengths throw instead of returning null.
                throw new ArgumentException("Fields and Values arrays must be same size.");
            }

            // With fields {penid, name}, values {"42", "*"}, and set to true, root Applications
            // and item Application, the query becomes //Applications//Application[@penid="42" and
            // string-length(@name)>0].
            Query += string.Format("//{0}//{1}[", _rootNode, _itemNode);
            for (int i = 0; i < fields.Length; i++)
            {
                Query += GenericalDAL<ModelType>.ParseItemValueString(fields[i], Values[i]);
                if (i < fields.Length - 1)
                {
                    if (useAndInsteadOfOr)
                    {
                        Query += " and ";
                    }
                    else
                    {
                        Query += " or ";
                    }
                }
            }


            Query += "]";
            return SelectMultipleByQuery(Query, sortOrder);
        }

        /// <summary>
        /// With a single field, the and/or choice has no effect.
        /// </summary>
        public List<ModelType> SelectMultipleByField(string Field, string value)
        {
            string[] fields = new string[] { Field };
            return SelectMultipleByFields(fields, new string[] { value }, false);
        }

        #endregion queries

        public void DeleteAllItems()
        {
            //just just remove the file
            if (File.Exists(DBName)) File.Delete(DBName);
            // Also drops the document held in memory as _CoreXmlDoc.
            _CoreXmlDoc = null;
        }

        #endregion methods

        #region delete

        /// <summary>
        /// Finds the item's node by its escaped primary key and removes it while holding
        /// updateLock; when there is no item element name, this throws instead.
        /// </summary>
        protected override void onDeleteModel(XmlDocument xmlDoc, BaseModel model)
        {
            if (_itemNode == null)
            {
                throw new NotImplementedException("Unable to create root level elements.");
            }
            else
            {
                ModelType item = (ModelType)model;
                string query = string.Format("//{0}//{1}[@{2}={3}]", _rootNode, _itemNode, _primaryKeyAttribute, ToXPathLiteral(item.GetPrimaryKeyString()));
                lock (updateLock)
                {
                    DoDeleteModel(xmlDoc, query);
                }
            }
        }
        #endregion delete

        #region update

        protected override UpdateType onUpdateModel(XmlDocument xmlDoc, BaseModel model)
        {
            ModelType item = (ModelType)model;
            string query;

            // In root-level mode, the first root element found is the one that is updated;
            // otherwise the item's node is looked up by its primary key.
            if (_itemNode == null)
            {
                query = string.Format("//{0}", _rootNode);
            }
            else
            {
                query = string.Format("//{0}//{1}[@{2}={3}]", _rootNode, _itemNode, _primaryKeyAttribute, ToXPathLiteral(item.GetPrimaryKeyString()));
            }

            lock (updateLock)
            {
                XmlNode noteXml = xmlDoc.SelectSingleNode(query);

                if (noteXml == null)
                {
                    if (_itemNode != null)
                    {
                        //note does not exist, create a new one
                        noteXml = xmlDoc.CreateNode(XmlNodeType.Element, _itemNode, "");
                        // The create pass may fill in the primary key, for example a generated id,
                        // so it is read back from the new node and stored on the model.
                        HydrateItemXmlNode(noteXml, item, true);
                        if (noteXml.Attributes[_primaryKeyAttribute] != null)
                        {
                            string primaryKeyString = noteXml.Attributes[_primaryKeyAttribute].Value;
                            if (!string.IsNullOrEmpty(primaryKeyString))
                            {
                                model.SetPrimaryKeyString(primaryKeyString);
                            }
                        }
                        // The new node is appended under the first root element in the document;
                        // it does not exist in the document until this line.
                        xmlDoc.SelectSingleNode("//" + _rootNode).AppendChild(noteXml);
                        return UpdateType.Created;
                    }
                    else
                    {
                        throw new NotImplementedException("Unable to create root level elements.");
                    }
                }
                else
                {
                    HydrateItemXmlNode(noteXml, item, false);
                    return UpdateType.Modified;
                }
            }
        }

        #endregion update

        #region abstracts
        /// <summary>
        /// Will chage the XmlNode to match the properties of the model. 
        /// </summary>
        protected virtual void HydrateItemXmlNode(XmlNode penXml, ModelType model, bool create)
        {
            // Both hydrate methods throw unless they are overridden, so each derived class must
            // supply them.
            throw new NotImplementedException("HydrateItemXMLNode, please override in your child class.");
        }

        /// <summary>
        /// Creates a new Model based on the xml node. 
        /// </summary>
        protected virtual ModelType HydrateItem(XmlNode penXml)
        {
            throw new NotImplementedException("HydrateItemXMLNode, please override in your child class.");
        }
        #endregion abstracts
    }
}
