namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// this represents the key/value pairs used for client configuration
    /// </summary>
    public class SettingModel : BaseModel
    {
		public override string GetPrimaryKeyString()
		{
			return Name;
		}

        private string _name;
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
