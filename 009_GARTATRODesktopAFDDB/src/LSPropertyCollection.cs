/*
 * Loads the ".info" property file of either a page template or a page instance into a list of
 * LSProperty items. It walks the native property iterator and destroys the native collection after
 * copying. Save writes a single property back by reloading the file, replacing that ID's entry and
 * saving the file again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
  public class LSPropertyCollection : List<LSProperty>
  {
    private const string INFO_SUFFIX = ".info";
    /// <summary>
    /// Only one of these two handles is nonzero, depending on the constructor used. Save uses the
    /// template handle when it is set and otherwise the instance handle.
    /// </summary>
    private AFDPageTemplatePtr m_pPageTemplate = IntPtr.Zero;
    private AFDPageInstancePtr m_pPageInstance = IntPtr.Zero;

    public LSPropertyCollection(AFDPageTemplatePtr pPageTemplate)
    {
      if (pPageTemplate == IntPtr.Zero) { throw new ArgumentNullException("Invalid AFDPageTemplatePtr reference."); }
      m_pPageTemplate = pPageTemplate;
      // A Win32Exception from loading is swallowed, so the list keeps whatever was added before
      // it, which may be nothing.
      try
      {
        AFDPropertyCollectionPtr collection = AFDPageTemplate.loadPropertyCollection(pPageTemplate, INFO_SUFFIX);
        if (collection != IntPtr.Zero)
        {
          HydrateCollection(collection);
          // Only the copied values live on in the list. The native collection is freed right after
          // hydration.
          AFDPropertiesCollection.Destroy(ref collection);
        }
      }
      catch (Win32Exception) { }
    }
    public LSPropertyCollection(AFDPageInstancePtr pPageInstance)
    {
      if (pPageInstance == IntPtr.Zero) { throw new ArgumentNullException("Invalid AFDPageInstancePtr reference."); }
      m_pPageInstance = pPageInstance;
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
      // The iterator writes each entry's ID into this variable through the ref argument and
      // returns the matching value.
      int propertyID = -1;
      while(!AFDPropertiesCollection.PropertyIteratorEnd(iter))
      {
        String propertyValue = AFDPropertiesCollection.PropertyIteratorGetNextProperty(iter, ref propertyID);
        // Passing this lets each property call back into Save.
        this.Add(new LSProperty(this, propertyID, propertyValue));
      }
      AFDPropertiesCollection.PropertyIteratorDestroy(ref iter);
    }
    // Writes a property's value back to the template's or instance's property file.
    internal void Save(LSProperty prop)
    {
      // The file is reloaded on every save, so other entries are kept as currently stored rather
      // than as held in this list.
      AFDPropertyCollectionPtr collection = (m_pPageTemplate != IntPtr.Zero) ? AFDPageTemplate.loadPropertyCollection(m_pPageTemplate, INFO_SUFFIX) : AFDPageInstance.loadPropertyCollection(m_pPageInstance, INFO_SUFFIX);
      if (collection == IntPtr.Zero) { return; }
      // Removing before adding replaces any existing entry with this ID. If there is none, the new
      // entry is simply added.
      AFDPropertiesCollection.RemoveProperty(collection, prop.ID);
      AFDPropertiesCollection.AddProperty(collection, prop.Value, prop.ID);
      if (m_pPageTemplate != IntPtr.Zero) AFDPageTemplate.savePropertyCollection(m_pPageTemplate, collection, new StringBuilder(INFO_SUFFIX));
      else AFDPageInstance.savePropertyCollection(m_pPageInstance, collection, new StringBuilder(INFO_SUFFIX));
      AFDPropertiesCollection.Destroy(ref collection);
    }
  }
}
