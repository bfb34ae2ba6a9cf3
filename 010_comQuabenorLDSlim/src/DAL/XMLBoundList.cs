using System.Collections.Generic;
using System.ComponentModel;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    /// <summary>
    /// Binding list kept in step with the DAL it is hooked to: each model the DAL inserts,
    /// updates or deletes is applied to the list (on syncHandle's thread when one is set).
    /// </summary>
    public class XMLBoundList<T> : BindingList<T> where T : BaseModel
    {
        public ISynchronizeInvoke syncHandle;

        public XMLBoundList(List<T> list) : base(list) { }

        public void ModelModifiedEventHandler(BaseModel model, BaseXMLDAL.UpdateType updateType)
        {
            if (syncHandle != null && syncHandle.InvokeRequired)
                syncHandle.Invoke(new BaseXMLDAL.ModelModifiedEventHandler(ModelModifiedEventHandler), new object[] { model, updateType });
            else
                Apply(model as T, updateType);
        }

        private void Apply(T model, BaseXMLDAL.UpdateType updateType)
        {
            if (model == null) return;
            int i = IndexOf(model);
            for (int j = 0; i < 0 && j < Count; j++)
                if (this[j].GetPrimaryKeyString() == model.GetPrimaryKeyString()) i = j;

            if (updateType == BaseXMLDAL.UpdateType.Deleted) { if (i >= 0) RemoveAt(i); }
            else if (i < 0) Add(model);
            else if (ReferenceEquals(this[i], model)) ResetItem(i);
            else this[i] = model;
        }
    }
}
