/*
 * Data holder for a pen serial number, a description and an applied date, keyed by an integer id.
 * The primary key string is the id in decimal. SetPrimaryKeyString parses it back with
 * Convert.ToInt32, which turns null into 0 and throws FormatException on non-numeric text.
 */
using System;

namespace com.Quabenor.LDSlim.Model
{
    public class BundleHistoryModel : BaseModel
    {
        private int _id;
        private string _penSerialNumber;
        private DateTime _dateApplied;
        private string _description;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string PenSerialNumber
        {
            get { return _penSerialNumber; }
            set { _penSerialNumber = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public DateTime DateApplied
        {
            get { return _dateApplied; }
            set { _dateApplied = value; }
        }

        public override string GetPrimaryKeyString()
        {
            return _id.ToString();
        }

		public override void SetPrimaryKeyString(string pkValue)
		{
			this._id = Convert.ToInt32(pkValue);
		}
    }
}
