/*
 * Carries one notebook's data: name, serial number, size, source, page address range, clock value
 * and storage path. The path is stored in a short form. The FileName setter replaces the LocalData
 * folder prefix with "~", and the FileName getter expands it again. Callers therefore see a full
 * path, while the stored form does not depend on where that folder is.
 */
using System;
using com.Quabenor.LDSlim.Utils;
using System.Data.Common;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// Model object for HPDN Notebooks and their attributes. Contains no logic, 
    /// used as a data object to pass to other services. 
    /// </summary>
    public class NotebookModel : BaseModel
    {
        #region Member Variables

            private string _fileName;
            private int _notebookID;
            private string _notebookName;
            private string _notebookSerialNo;
            private DateTime _addedToLibrary;
            private long _sizeInBytes;
            private string _sourceID;
            private bool _retired;
            /// <summary>
            /// Start and end page addresses are unsigned 64-bit values with no check that start is
            /// below end.
            /// </summary>
            private UInt64 _startAddress;
            private UInt64 _endAddress;
            private UInt64 _notebookRTC;
            private ENoteBookSource _src;


        #endregion

        #region Public Interface

            public UInt64 NotebookRTCTime
            {
                get { return _notebookRTC; }
                set { _notebookRTC = value; }
            }

            public UInt64 EndPageAddress
            {
                get { return _endAddress; }
                set { _endAddress = value; }
            }

            public UInt64 StartPageAddress
            {
                get { return _startAddress; }
                set { _startAddress = value; }
            }

            public bool IsRetired
            {
                get { return _retired; }
                set { _retired = value; }
            }

            public override string ToString()
            {
                return "";
            }
            public string SourceID
            {
                get { return _sourceID; }
                set { _sourceID = value; }
            }
            public long SizeInBytes
            {
                get { return _sizeInBytes; }
                set { _sizeInBytes = value; }
            }

            public DateTime DateAddedToLibrary
            {
                get { return _addedToLibrary; }
                set { _addedToLibrary = value; }
            }

            public ENoteBookSource NotebookSource
            {
                get { return _src; }
                set { _src = value; }
            }

            public string FriendlyFileName
            {
                get {
                    // _fileName must be set before this property or FileName is read, because
                    // StartsWith on null throws. The setter has already shortened the path, so
                    // this usually returns the stored "~" form.
                    if( _fileName.StartsWith(Paths.GetFolder(Paths.SpecialFolder.LocalData)))
                        return _fileName.Replace(Paths.GetFolder(Paths.SpecialFolder.LocalData),"~");

                    return _fileName; 
                    }

            }
            public string FileName
            {
                get
                {
                    // Substring(1) drops only the "~" and keeps the separator. With LocalData at
                    // D:\Data, a stored ~\nb\a.xml comes back as D:\Data\nb\a.xml.
                    if (_fileName.StartsWith("~" + System.IO.Path.DirectorySeparatorChar))
                        return Paths.GetFolder(Paths.SpecialFolder.LocalData) + _fileName.Substring(1);

                    return _fileName; 
                }
                set 
                { 
                    _fileName = value;
                    // With LocalData at D:\Data, setting D:\Data\nb\a.xml stores ~\nb\a.xml. Paths
                    // outside that folder are stored as given.
                    if( _fileName.StartsWith(Paths.GetFolder(Paths.SpecialFolder.LocalData)))
                        _fileName = _fileName.Replace(Paths.GetFolder(Paths.SpecialFolder.LocalData),"~");
                }
            }

            public int NotebookID
            {
                get { return _notebookID; }
                set { _notebookID = value; }
            }

            public string NotebookName
            {
                get { return _notebookName; }
                set { 
                    // Only this setter and the NotebookSerialNo setter mark the model as modified.
                    // The other properties change without setting the flag.
                    IsModified = true;
                    _notebookName = value; 
                }
            }

            public string NotebookSerialNo
            {
                get { return _notebookSerialNo; }
                set {
                    IsModified = true;
                    _notebookSerialNo = value; 
                }
            }
            /// <summary>
            /// The primary key is the numeric notebook ID as text.
            /// </summary>
            public override string GetPrimaryKeyString()
            {
                return NotebookID.ToString();
            }

            public enum ENoteBookSource
            {
                /// <summary>
                /// unknown is the first member, so NotebookSource defaults to it.
                /// </summary>
                unknown,
                FileSystem,
                Pen,
                Web
            }
            #endregion
    }
}
