using System;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// One file queued for transfer to a pen (QueueDAL).
    /// </summary>
    public class QueueModel : BaseModel
    {
        public string FileName { get; set; }
        public string Name { get; set; }
        public string PenSerialNo { get; set; }
        public string UniqueName { get; set; }
        public string BundleTempRoot { get; set; }
        public string FileVersion { get; set; }
        public string GroupName { get; set; }
        public DateTime CreationDate { get; set; }
        public int SizeInKB { get; set; }
        public int ID { get; set; }
        public int BundleID { get; set; }
        public FileTypes FileType { get; set; }
        public StatusTypes Status { get; set; }
        public TransferStatusType TransferStatus { get; set; }

        public override string GetPrimaryKeyString()
        {
            return ID.ToString();
        }

        public override void SetPrimaryKeyString(string pkValue)
        {
            ID = Convert.ToInt32(pkValue);
        }

        public enum FileTypes
        {
            Unknown,
            Firmware,
            Application
        }

        public enum StatusTypes
        {
            Unknown,
            QueuedForAdding,
            QueuedForRemoving,
            QueuedForUpdating
        }

        public enum TransferStatusType
        {
            NotStarted,
            InProgress,
            Completed,
            Failed
        }
    }
}
