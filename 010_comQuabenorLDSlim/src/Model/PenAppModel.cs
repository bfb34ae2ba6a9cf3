/*
 * Describes one application or firmware file in relation to a pen: its file, names, size, dates,
 * versions, flags and status. A model can be built empty or from a queued file. Building from a
 * queued file copies the queue's fields and maps its type to Firmware or Application.
 * DisplayVersion chooses between the pen-side and the file-side version according to Status. Clone
 * copies the fields into a new model without the ID.
 */
using System;
using System.Windows.Forms;

namespace com.Quabenor.LDSlim.Model
{
    public class PenAppModel : BaseModel
    {
        #region Member Variables
            private DateTime _datePutOnPen = DateTime.MinValue;
            private string _fileName;
            private string _name;
            private int _id;
            private string _PenID;
            private int _size;
            private DateTime _creationDate;
            private StatusTypes _status;
            private bool _transferFromPen;
            private bool _hidden;
            private bool _locked;
            private EAppType _type;
            private long _syncDate;
            private string _versionOnPen;
            private string _versionOfFile;
            private string _uniqueName;
            /// <summary>
            /// GroupName starts as a non-null string, unlike the other string fields.
            /// </summary>
            private string _groupName = "";


        #endregion

        public PenAppModel()
        {
            // do nothing
        }

        /// <summary>
        /// Both version fields take the queue's file version, so DisplayVersion returns the same
        /// text whatever the status. ID, Status, SyncDate, DatePutOnPen and the flags keep their
        /// defaults.
        /// </summary>
        public PenAppModel(QueueModel queueModel)
        {
            FileName = queueModel.FileName;
            SizeInKB = queueModel.SizeInKB;
            Name = queueModel.Name;
            VersionOfFile = queueModel.FileVersion;
            VersionOnPen = queueModel.FileVersion;
            switch (queueModel.FileType)
            {
                case QueueModel.FileTypes.Firmware:
                    AppType = EAppType.Firmware;
                    break;
                case QueueModel.FileTypes.Application:
                // Any type other than Firmware, including types this switch does not name, becomes
                // Application. This constructor never produces PaperProduct or Bundle.
                default:
                    AppType = EAppType.Application;
                    break;
            }

            PenID = queueModel.PenSerialNo;
            UniqueName = queueModel.UniqueName;
            CreationDate = queueModel.CreationDate;
        }

        #region Public Interface
            public long SyncDate
            {
                get { return _syncDate; }
                set { _syncDate = value; }
            }

            public EAppType AppType
            {
                get { return _type; }
                set { _type = value; }
            }

            public bool isLocked
            {
                get { return _locked; }
                set { _locked = value; }
            }

            public bool isHidden
            {
                get { return _hidden; }
                set { _hidden = value; }
            }

            public bool TransferFromPen
            {
                get { return _transferFromPen; }
                set { _transferFromPen = value; }
            }

            public string PenID
            {
                get { return _PenID; }
                set { _PenID = value; }
            }

            public int ID
            {
                get { return _id; }
                set { _id = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string FileName
            {
                get { return _fileName; }
                set { _fileName = value; }
            }

            public int SizeInKB
            {
                get { return _size; }
                set { _size = value; }
            }

            public StatusTypes Status
            {
                get { return _status; }
                set { _status = value; }
            }

            public DateTime CreationDate
            {
                get { return _creationDate; }
                set { _creationDate = value; }
            }

            public DateTime DatePutOnPen
            {
                get { return _datePutOnPen; }
                set { _datePutOnPen = value; }
            }

            public string VersionOnPen
            {
                get { return _versionOnPen; }
                set { _versionOnPen = value; }
            }

            public string VersionOfFile
            {
                get { return _versionOfFile; }
                set { _versionOfFile = value; }
            }

            public string DisplayVersion
            {
                get
                {
                    // When the app is not on the pen, or is queued to be added or updated, the
                    // file's version is shown. Every other status, including Unknown through the
                    // default branch, shows the pen's version. For example, QueuedForUpdating with
                    // 1.0 on the pen and 1.2 in the file shows 1.2.
                    switch (Status)
                    {
                        case StatusTypes.NotOnPen:
                            return VersionOfFile;
                        case StatusTypes.OnPen:
                        case StatusTypes.QueuedForRemoving:
                        case StatusTypes.QueuedForUpdateRemoval:
                        case StatusTypes.VersionBlocked:
                        case StatusTypes.PenOnly:
                            return VersionOnPen;
                        case StatusTypes.QueuedForUpdating:
                        case StatusTypes.QueuedForAdding:
                            return VersionOfFile;
                        default:
                            return VersionOnPen;
                    }
                }
            }

            /// <summary>
            /// Returns this same object, not a copy.
            /// </summary>
            public PenAppModel Instance
            {
                get
                {
                    return this;
                }
            }

            public string UniqueName
            {
                get { return _uniqueName; }
                set { _uniqueName = value; }
            }

            public string GroupName
            {
                get { return _groupName; }
                set { _groupName = value; }
            }

            #region BaseModel implementation

            public override string GetPrimaryKeyString()
            {
                // The key is the private _id as text, the reverse of SetPrimaryKeyString.
                return _id.ToString();
            }

            public override void SetPrimaryKeyString(string pkValue)
            {
                // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
                // on values outside the int range. A null string gives 0.
                _id = Convert.ToInt32(pkValue);
            }

            #endregion

            /// <summary>
            /// Copies every field except _id, so the copy's ID is 0 until it is set. String fields
            /// are shared, but strings are immutable, so sharing them does not link the two models.
            /// </summary>
            public PenAppModel Clone()
            {
                return new PenAppModel()
                {
                    _fileName = this._fileName,
                    _name  = this._name,
                    _PenID = this._PenID,
                    _size = this._size,
                    _creationDate = this._creationDate,
                    _datePutOnPen = this._datePutOnPen,
                    _status = this._status,
                    _transferFromPen = this._transferFromPen,
                    _hidden = this._hidden,
                    _locked = this._locked,
                    _type = this._type,
                    _syncDate = this._syncDate,
                    _versionOnPen = this._versionOnPen,
                    _versionOfFile = this._versionOfFile,
                    _uniqueName = this._uniqueName,
                    _groupName = this._groupName
                };
            }
        #endregion

            public enum EAppType
            {
                /// <summary>
                /// unknown is the first member, so AppType defaults to it after the parameterless
                /// constructor.
                /// </summary>
                unknown,
                Firmware,
                Application,
                PaperProduct,
                Bundle
            }
            public enum StatusTypes
            {
                /// <summary>
                /// Unknown is the first member, so a new model's Status defaults to it, and
                /// DisplayVersion then returns the pen's version.
                /// </summary>
                Unknown,
                OnPen,
                NotOnPen,
                QueuedForAdding,
                QueuedForRemoving,
                QueuedForUpdating,
                QueuedForUpdateRemoval,
                VersionBlocked,
                PenOnly
        }
    }
}
