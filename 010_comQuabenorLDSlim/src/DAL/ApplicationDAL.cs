/*
 * Maps a single application settings record to and from an XML store. HydrateItemXmlNode writes
 * the model's fields as attributes, HydrateItem reads them back, and the base GenericalDAL handles
 * the file itself. One shared instance is kept in a static field and given an encryption key and
 * IV when it is first created. Reading is lenient: a missing attribute leaves the model default in
 * place, and an install date that throws while parsing is tried again under the UI culture before
 * falling back to the current time.
 */
using System;
using System.Xml;
using com.Quabenor.LDSlim.Model;
using System.Globalization;
using System.Threading;

namespace com.Quabenor.LDSlim.DAL
{
    public class ApplicationDAL : GenericalDAL<ApplicationModel>
    {
        #region Constants
        // XML Database attributes
        private const string APP_INSTALLGUID = "installGuid";     
        private const string APP_INSTALLDATE = "installDate";
        private const string APP_REGISTERED = "registered";
        private const string APP_LASTRUNVERSION = "lastRunVersion";
        public const string APPDBNAME = "Application.xml";
        private const string APP_PRINTNOTEPADDIALOGSHOWN = "printNotepadDialogShown";
        private const string APP_TRAYSETUP = "traySetup";
        private const string APP_SEARCHALL = "searchAllNotebooks";
        #endregion //Constants

        #region Singletons
        /// <summary>
        /// Shared instance returned by both CreateInstance overloads; it stays null until the first
        /// call.
        /// </summary>
        private static ApplicationDAL _instance;
        #endregion Singletons

        #region Constructor

        private ApplicationDAL(String dbName, String rootNode, String itemNode, String primaryKeyAttribute)
            : base(dbName, rootNode, itemNode, primaryKeyAttribute)
        {
        }

        public static ApplicationDAL CreateInstance(String dbName)
        {
            // Only the first call builds and configures the instance. Later calls return it
            // unchanged and ignore their dbName, so the file name chosen first stays in effect.
            if (_instance == null)
            {
                // The root element is named Application, and no item node name or primary-key
                // attribute is given.
                _instance = new ApplicationDAL(dbName, "Application", null, null);
                _instance.SetEncryptKey(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF });
                _instance.SetEncryptIV(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            return _instance;
        }

        public static ApplicationDAL CreateInstance()
        {
            // Uses the default file name Application.xml. If an instance already exists, the same
            // object comes back whatever name it was created with.
            return ApplicationDAL.CreateInstance(APPDBNAME);
        }
        #endregion //Constructor

        #region HydrateModel
        /// <summary>
        /// Writes every model field as an attribute of ItemXml and passes create through, so one
        /// routine serves both new and existing nodes. Booleans go through ToString and are stored
        /// as "True" or "False", which Boolean.Parse in HydrateItem reads back.
        /// </summary>
        protected override void HydrateItemXmlNode(XmlNode ItemXml, ApplicationModel model, Boolean create)
        {
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_INSTALLGUID, model.InstallGUID, create);
            // The install date is handed to FieldParsingBaseDAL rather than turned into a string
            // here, and GetAttribute1970Time reads it back below.
            FieldParsingBaseDAL.ModifyAttribute(ItemXml, APP_INSTALLDATE, model.InstallDate, create);
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_REGISTERED, model.IsRegistered.ToString(), create);
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_PRINTNOTEPADDIALOGSHOWN, model.PrintNotepadDialogShown.ToString(), create);
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_SEARCHALL, model.SearchAllNotebooks.ToString(), create);
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_TRAYSETUP, model.TraySetup.ToString(), create);
            BaseXMLDAL.ModifyAttribute(ItemXml, APP_LASTRUNVERSION, model.LastRunVersion, create);
        }

        /// <summary>
        /// Builds the model one attribute at a time. A missing attribute keeps the ApplicationModel
        /// default, while a flag whose value is not a Boolean makes Boolean.Parse throw.
        /// </summary>
        protected override ApplicationModel HydrateItem(XmlNode itemXml)
        {
            ApplicationModel model =new ApplicationModel();

            if (itemXml.Attributes[APP_INSTALLGUID] != null)
            {
                model.InstallGUID = itemXml.Attributes[APP_INSTALLGUID].Value;
            }
            if (itemXml.Attributes[APP_REGISTERED] != null)
            {
                model.IsRegistered = Boolean.Parse(itemXml.Attributes[APP_REGISTERED].Value);
            }
            if (itemXml.Attributes[APP_PRINTNOTEPADDIALOGSHOWN] != null)
            {
                model.PrintNotepadDialogShown = Boolean.Parse(itemXml.Attributes[APP_PRINTNOTEPADDIALOGSHOWN].Value);
            }
            // Unlike the other flags, a missing searchAllNotebooks attribute gives true instead of
            // the model default.
            model.SearchAllNotebooks = GetAttributeBool(APP_SEARCHALL, itemXml) ?? true;
            if (itemXml.Attributes[APP_PRINTNOTEPADDIALOGSHOWN] != null)
            {
                model.PrintNotepadDialogShown = Boolean.Parse(itemXml.Attributes[APP_PRINTNOTEPADDIALOGSHOWN].Value);
            }
            if (itemXml.Attributes[APP_TRAYSETUP] != null)
            {
                model.TraySetup = Boolean.Parse(itemXml.Attributes[APP_TRAYSETUP].Value);
            }
            if (itemXml.Attributes[APP_LASTRUNVERSION] != null)
            {
                model.LastRunVersion = itemXml.Attributes[APP_LASTRUNVERSION].Value;
            }

            // A missing installDate gives DateTime.MinValue. Only an exception leads to the retry
            // below.
            try
            {
                // On failure, parse the date again using the UI culture
                model.InstallDate = GetAttribute1970Time(APP_INSTALLDATE, itemXml) ?? DateTime.MinValue;
            }
            catch (Exception)
            {
                // The thread culture is saved so that the finally block can restore it whatever
                // happens during the retry.
                CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
                try
                {
                    // For this second attempt, CurrentCulture is switched to the UI culture, which
                    // changes any culture-sensitive parsing done on this thread.
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                    model.InstallDate = GetAttribute1970Time(APP_INSTALLDATE, itemXml) ?? DateTime.MinValue;
                }
                catch (Exception)
                {
                    // If the second attempt also throws, the install date becomes the current
                    // local time.
                    model.InstallDate = DateTime.Now;
                }
                finally
                {
                    // Restoring the culture here stops the switch from affecting other code that
                    // runs later on this thread.
                    Thread.CurrentThread.CurrentCulture = oldCulture;
                }
            }

            return model;
        }

        protected override String GetCreateText()
        {
            return "<Application></Application>";
        }
        #endregion HydrateModel
    }    
}
