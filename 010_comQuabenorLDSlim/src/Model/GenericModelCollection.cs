using System.Collections.Generic;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// Models kept by key.
    /// </summary>
    public class GenericModelCollection<TKey, TModel> : Dictionary<TKey, TModel> where TModel : BaseModel
    {
        public GenericModelCollection(int capacity) : base(capacity) { }
    }
}
