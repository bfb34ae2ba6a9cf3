/*
 * Data holder for one cached extraction: an integer id used as the primary key, a pen serial, a
 * GUID, the extracted file path, a transfer time, the extract type and an application name.
 * PenCacheDAL writes these as attributes of Item elements and reads them back. The key string is
 * the id in decimal, and SetPrimaryKeyString parses it back with Convert.ToInt32.
 */
using System;

namespace com.Quabenor.LDSlim.Model
{
    public class PenCacheModel : BaseModel
    {
        #region Attribute Definitions
        private int _id;
        private string _PenSerial;
        private string _GUID;        
        private string _ExtractedFilePath;
        private ulong _TransferTime;
        private EExtractType _extractType;
        private string _application;
        #endregion        
       
        public string Application
        {
            get { return _application; }
            set { _application = value; }
        }

        public EExtractType ExtractType
        {
            get { return _extractType; }
            set { _extractType = value; }
        }

        public int ID
        {            
            get { return _id; }
            set { _id = value; }
        }

        public ulong TransferTime
        {
            get { return _TransferTime; }
            set { _TransferTime = value; }
        }

        /// <summary>
        /// The extracted file path relative to the assoc. app. directory in the cache
        /// </summary>
        public string ExtractedFilePath
        {
            get { return _ExtractedFilePath; }
            set { _ExtractedFilePath = value; }
        }

        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }

        public string PenSerial
        {
            get { return _PenSerial; }
            set { _PenSerial = value; }
        }

        public override string GetPrimaryKeyString()
        {
            return _id.ToString();
        }

        public override void SetPrimaryKeyString(string pkValue)
        {
            _id = Convert.ToInt32(pkValue);
        }

        /// <summary>
        /// Unknown is the first member, so it is the value ExtractType holds on a new model.
        /// </summary>
        public enum EExtractType
        {
            Unknown, PaperProduct, Application
        }  
    }
}
