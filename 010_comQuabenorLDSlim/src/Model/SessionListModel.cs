using System;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// One recorded session (SessionDAL).
    /// </summary>
    public class SessionListModel : BaseModel
    {
        public int Duration { get; set; }
        public int SessionID { get; set; }
        public bool HasPages { get; set; }
        public bool OnPen { get; set; }
        public DateTime Recorded { get; set; }
        public long SizeInKB { get; set; }
        public long SessionPenID { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public string SessionName { get; set; }
        public string SessionGUID { get; set; }
        public string PenSerial { get; set; }

        public override string GetPrimaryKeyString()
        {
            return SessionID.ToString();
        }
    }
}
