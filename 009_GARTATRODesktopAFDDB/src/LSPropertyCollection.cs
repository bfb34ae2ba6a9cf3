using System;
using System.Collections.Generic;
using System.ComponentModel;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
  public class LSPropertyCollection : List<LSProperty>
  {
    private const string INFO_SUFFIX = ".info";

    public LSPropertyCollection(AFDPageTemplatePtr pPageTemplate)
    {
      if (pPageTemplate == IntPtr.Zero) { throw new ArgumentNullException("Invalid AFDPageTemplatePtr reference."); }
      try
      {
        AFDPropertyCollectionPtr collection = AFDPageTemplate.loadPropertyCollection(pPageTemplate, INFO_SUFFIX);
        if (collection != IntPtr.Zero)
        {
          HydrateCollection(collection);
          AFDPropertiesCollection.Destroy(ref collection);
        }
      }
      catch (Win32Exception) { }
    }
    public LSPropertyCollection(AFDPageInstancePtr pPageInstance)
    {
      if (pPageInstance == IntPtr.Zero) { throw new ArgumentNullException("Invalid AFDPageInstancePtr reference."); }
      try
      {
        AFDPropertyCollectionPtr collection = AFDPageInstance.loadPropertyCollection(pPageInstance, INFO_SUFFIX);
        if (collection != IntPtr.Zero)
        {
          HydrateCollection(collection);
          AFDPropertiesCollection.Destroy(ref collection);
        }
      }
      catch (Win32Exception) { }
    }
    private void HydrateCollection(AFDPropertyCollectionPtr collection)
    {
      if (collection == IntPtr.Zero) { return; }
      AFDPropertyIteratorPtr iter = AFDPropertiesCollection.PropertyIteratorCreate(collection);
      int type = -1;
      while(!AFDPropertiesCollection.PropertyIteratorEnd(iter))
      {
        String key = AFDPropertiesCollection.PropertyIteratorGetNextProperty(iter, ref type);
        this.Add(new LSProperty(this, type, key));
      }
      AFDPropertiesCollection.PropertyIteratorDestroy(ref iter);
    }
  }
}
