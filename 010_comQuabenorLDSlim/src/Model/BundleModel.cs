namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// One entry of a bundle database (BundleDAL), keyed by its file name.
    /// </summary>
    public class BundleModel : BaseModel
    {
        public string FileName { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public string UniqueName { get; set; }
        public string GroupName { get; set; }
        public int SizeInBytes { get; set; }
        public bool TransferFrom { get; set; }
        public bool IsHidden { get; set; }
        public bool IsLocked { get; set; }
        public ActionType Action { get; set; }

        public override string GetPrimaryKeyString()
        {
            return FileName;
        }

        public enum ActionType
        {
            None,
            Add,
            Remove,
            Update
        }
    }
}
