/*
 * Keeps named usage metrics as Metric elements under a Metrics root. Each has a numeric id, a
 * name, a value, an optional source and an optional time stored as seconds since 1970. The static
 * helpers IncrementMetric, AddMetric and SetMetric work through one shared instance. Normally they
 * save at once with UpdateModel; between StartPending and CloseAndSavePending they collect the
 * changed models in _pendingList and write them all in one UpdateModels call. Lookups check
 * _pendingList before the file, so repeated changes to one metric land on the same object. A new
 * record's id is one more than the largest id in the document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.Quabenor;
using com.Quabenor.LDSlim;
using com.Quabenor.LDSlim.Model;
using System.Threading;
using GARTATRO.Common.Util.Logger;

namespace com.Quabenor.LDSlim.DAL
{
    public class UserMetricsDAL : GenericalDAL<UserMetricModel>
    {
        #region Constants
        // XML Database attributes
        public const String VERSION = "version";
        public const String METRIC_INSTALL_ID = "ldInstallID";
        public const String METRIC_PENDB_ID = "penEntries";
        public const String METRIC_MARRIED_PEN_DOCK_COUNT = "marriedPenDock";
        public const String METRIC_PEN_DOCK_COUNT = "penDock";
        public const String METRIC_PAPERLESSSESSION = "PRPaperlessSession";
        public const String METRIC_NEWSESSION = "PRNewSession";
        public const String METRIC_CHANGEDSESSION = "PRChangedSession";
        public const String METRIC_PAGESWRITTEN = "changedPages";
        public const String BAD_NOTEBOOK = "badNotebook";
        public const String PEN_CRASH = "penCrash";

        //Metricslist Attributes
        public const String METRICS_ID = "id";
        public const String METRICS_NAME = "name";
        public const String METRICS_VALUE = "value";
        public const String METRICS_SOURCE = "source";
        public const String METRICS_WHEN = "when";


        public const String PAGEAPPDBNAME = "user.xml";

        #endregion Constants

        #region Fields
        /// <summary>
        /// When true, the static helpers add to _pendingList instead of saving.
        /// </summary>
        private Boolean _storePending = false;
        /// <summary>
        /// Models waiting to be saved. CloseAndSavePending empties it after handing them to
        /// UpdateModels.
        /// </summary>
        private List<UserMetricModel> _pendingList = new List<UserMetricModel>();
        #endregion Fields


        #region Singletons
        private static UserMetricsDAL _instance;
        #endregion Singletons
        #region Public Methods
        public void StartPending()
        {
            Logger.LogCategory("Metric entries redirected to pending area.", "USER");
            _storePending = true;
        }

        /// <summary>
        /// Turns pending mode off before writing, then saves the whole list in one UpdateModels
        /// call and clears it. With makeNew set, every queued model is flagged IsNew first,
        /// including ones that were found in the file and flagged IsModified.
        /// </summary>
        public void CloseAndSavePending(Boolean makeNew)
        {
            _storePending = false;
            if (makeNew)
            {
                foreach (UserMetricModel model in _pendingList)
                {
                    model.IsNew = true;
                }
            }
            Logger.LogCategory("Updating database with " + _pendingList.Count + " pending metric enries, and directing back to master table", "USER");
            UpdateModels(_pendingList);
            _pendingList.Clear();
        }
        #endregion Public Methods

        #region Constructors

        private UserMetricsDAL(String dbName, String rootNode, String itemNode, String primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        #endregion Constructors

        #region Public Methods
        public String GetMetricsAsText()
        {
            // Models still waiting in _pendingList have not yet been handed to UpdateModel, so
            // they are not part of this text.
            LoadDB();
            return _CoreXmlDoc.OuterXml;
        }
        /// <summary>
        /// convenience method to add a metric by name with no parameters
        /// </summary>
        /// <param name="name">name of the metric to add</param>
        public static void IncrementMetric(String name)
        {
            UserMetricsDAL instance = UserMetricsDAL.CreateInstance();
            // The pending list is checked first, so an unsaved metric with this name is
            // incremented again instead of being reloaded from the file. Only the name is matched,
            // whatever the source.
            UserMetricModel metric = instance._pendingList.Find(m => m.Name == name) ?? instance.SelectByField(METRICS_NAME, name);
            if (metric == null)
            {
                metric = new UserMetricModel();
                metric.IsNew = true;
                metric.Name = name;
                // A new metric starts at "0", so the increment below makes it "1".
                metric.Value = "0";
            }
            else
            {
                metric.IsModified = true;
            }

            int value;
            // Example: a stored value of "4" becomes "5". A value that does not parse as an Int32,
            // such as "abc" or "2.5", is reset to "1".
            if (Int32.TryParse(metric.Value, out value))
            {
                value = value + 1;
                metric.Value = value.ToString();
            }
            else
            {
                metric.Value = "1";
            }
            if (UserMetricsDAL._instance._storePending)
            {
                // Contains stops the same model from being queued twice when it was already found
                // in the pending list.
                if (!UserMetricsDAL._instance._pendingList.Contains(metric))
                    UserMetricsDAL._instance._pendingList.Add(metric);
            }
            else
            {
                instance.UpdateModel(metric);
            }
        }

        /// <summary>
        /// Always creates a new record, even when a metric with the same name exists, and queues it
        /// without a duplicate check. Any exception is logged and not rethrown.
        /// </summary>
        public static void AddMetric(String name, String value, String source, DateTime when)
        {
            try
            {
                UserMetricsDAL instance = UserMetricsDAL.CreateInstance();
                UserMetricModel metric = new UserMetricModel();
                metric.IsNew = true;
                metric.Name = name;
                metric.Value = value;
                metric.Source = source;
                metric.When = when;
                if (UserMetricsDAL._instance._storePending)
                {
                    UserMetricsDAL._instance._pendingList.Add(metric);
                }
                else
                {
                    instance.UpdateModel(metric);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("AddMetric caused exception: " + e.Message);
            }
        }

        public static void SetMetric(String name, String value, String source, DateTime when)
        {
            UserMetricsDAL instance = UserMetricsDAL.CreateInstance();
            // Looks up by name and source together, so the same name with a different source
            // becomes a separate record.
            UserMetricModel metric = instance._pendingList.Find(m => m.Name == name && m.Source == source) ?? instance.SelectByFields(new String[] {METRICS_NAME, METRICS_SOURCE}, new String[]{name, source});
            if (metric == null)
            {
                metric = new UserMetricModel();
                metric.IsNew = true;
                metric.Name = name;
            }
            else
            {
                metric.IsModified = true;
            }
            // Value, source and time are overwritten, not combined with the old ones.
            metric.Value = value;
            metric.Source = source;
            metric.When = when;
            if (UserMetricsDAL._instance._storePending)
            {
                if (!UserMetricsDAL._instance._pendingList.Contains(metric))
                    UserMetricsDAL._instance._pendingList.Add(metric);
            }
            else
            {
                instance.UpdateModel(metric);
            }
        }

        #endregion

        #region CreateInstance
        /// <summary>
        /// Only the first call builds the instance and sets its key and IV. Later calls return that
        /// instance and ignore dbName.
        /// </summary>
        public static UserMetricsDAL CreateInstance(String dbName)
        {
            if (_instance == null)
            {
                _instance = new UserMetricsDAL(dbName, "Metrics", "Metric", METRICS_ID);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        public static UserMetricsDAL CreateInstance()
        {
            return UserMetricsDAL.CreateInstance(PAGEAPPDBNAME);
        }
        #endregion CreateInstance



        /// <summary>
        /// Counts seconds from 1970-01-01 00:00:00 with no time-zone conversion and formats them
        /// with the invariant culture, so the decimal separator is a dot. For example, 1970-01-02
        /// 00:00:00 gives "86400", and half a second past 1970-01-01 00:00:00 gives "0.5".
        /// </summary>
        public static String DateTimeToMetricsDateTime(DateTime sourceDateTime)
        {
            return sourceDateTime.Subtract(new DateTime(1970, 01, 01, 0, 0, 0)).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #region HydrateModel
        protected override void HydrateItemXmlNode(XmlNode PageXml, UserMetricModel model, Boolean create)
        {
            BaseXMLDAL.ModifyAttribute(PageXml, METRICS_NAME, model.Name, create);
            BaseXMLDAL.ModifyAttribute(PageXml, METRICS_VALUE, model.Value, create);
            BaseXMLDAL.ModifyAttribute(PageXml, METRICS_SOURCE, model.Source, create);
            // A null When writes nothing, so an existing when attribute is left in place rather
            // than removed.
            if (model.When != null)
            {
                BaseXMLDAL.ModifyAttribute(PageXml, METRICS_WHEN, UserMetricsDAL.DateTimeToMetricsDateTime(model.When.Value), create);
            }

            // Update MetricID if creating
            if (create)
            {
                //The Metric ID is actually an identity column.
                //It's the largest id in the db + 1
                model.MetricID = GetMaxID(PageXml.OwnerDocument) + 1;
                // Example: with ids 1 to 9 in the document, the new metric gets 10, and the
                // model's MetricID is set to match.
                BaseXMLDAL.ModifyAttribute(PageXml, METRICS_ID, model.MetricID.ToString(), true);
            }
        }

        /// <summary>
        /// id, name and value are read without a null check and throw when missing. When is null
        /// whenever GetAttribute1970Time returns null.
        /// </summary>
        protected override UserMetricModel HydrateItem(XmlNode penXml)
        {
            return new UserMetricModel
                {
                    MetricID = Int32.Parse(penXml.Attributes[METRICS_ID].Value),
                    Name = penXml.Attributes[METRICS_NAME].Value,
                    Value = penXml.Attributes[METRICS_VALUE].Value,
                    Source = GetAttributeString(METRICS_SOURCE, penXml),
                    When = GetAttribute1970Time(METRICS_WHEN, penXml)!=null ? GetAttribute1970Time(METRICS_WHEN, penXml) : null
                };
        }

        protected override String GetCreateText()
        {
            // Produces <Metrics version="1.3" /> as the initial content of a new file.
            return String.Format("<{0} {1}=\"{2}\" />", "Metrics", VERSION, "1.3");
        }
        #endregion HydrateModel
    }
}
