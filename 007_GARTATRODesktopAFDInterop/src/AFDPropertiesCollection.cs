using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    // encapsulates operations on AFDPropertyCollection objects
    public sealed class AFDPropertiesCollection
    {
        /// <summary>
        /// Add a property to a property collection
        /// </summary>
        /// <param name="collectionPtr"> property collection pointer</param>
        /// <param name="property">property to add</param>
        /// <param name="propertyID">ID of the property</param>
        /// <returns>true on success</returns>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool pcAddProperty(AFDPropertyCollectionPtr collectionPtr, string property, int propertyID);

        public static bool AddProperty(AFDPropertyCollectionPtr collectionPtr, string property, int propertyID)
        {
            return pcAddProperty(collectionPtr, property, propertyID);
        }

        /// <summary>
        /// Create an empty property collection.
        /// </summary>
        /// <returns>The resulting AFD property collection</returns>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDPropertyCollectionPtr pcCreate();

        public static AFDPropertyCollectionPtr Create()
        {
            AFDPropertyCollectionPtr collectionPtr = pcCreate();

            if (collectionPtr == System.IntPtr.Zero)
            {
                // failed to create.
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return collectionPtr;
        }
        // destroy an existing property collection
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void pcDestroy(ref AFDPropertyCollectionPtr collectionPtr);

        public static void Destroy(ref AFDPropertyCollectionPtr collectionPtr)
        {
            pcDestroy(ref collectionPtr);

            // couldn't destroy it            
            if (collectionPtr != System.IntPtr.Zero)
            {
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }
        }

        // return the memory occupied by a property collection with all its properties
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int pcGetMemSize(AFDPropertyCollectionPtr collectionPtr);

        public static int GetMemSize(AFDPropertyCollectionPtr collectionPtr)
        {
            int size = pcGetMemSize(collectionPtr);

            if (size == AFDCommon.ANOTO_ERROR)
            {
                // failed to get size
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return size;
        }

        ///<summary>
        /// Get the number of stored properties
        /// </summary>
        /// <param name="collectionPtr">the property collection to count the properties on</param>
        /// <returns>the number stored properties</returns>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int pcGetNumberOfProperties(AFDPropertyCollectionPtr collectionPtr);

        public static int GetNumberOfProperties(AFDPropertyCollectionPtr collectionPtr)
        {
            int number = pcGetNumberOfProperties(collectionPtr);

            if (number == AFDCommon.ANOTO_ERROR)
            {
                // failed to get number
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return number;
        }

        ///<summary>
        /// Get a reference to a stored property
        /// </summary>
        /// <param name = "collectionPtr">AFD property collection</param>
        /// <param name = "propertyID">ID of the requested property</param>
        /// <returns>Reference to the property, or 'null' if not found.</returns>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr pcGetReferencetoProperty(AFDPropertyCollectionPtr collectionPtr, int propertyID);

        public static String GetReferencetoProperty(AFDPropertyCollectionPtr collectionPtr, int propertyID)
        {
            return Marshal.PtrToStringAnsi(pcGetReferencetoProperty(collectionPtr, propertyID));
        }

        /// <summary>
        /// Load a property collection from the given read callback 
        /// </summary>
        /// <param name="readFunc">the read callback</param>
        /// <param name="userData">user data</param>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDPropertyCollectionPtr pcLoad(AFDCommon.AnotoReadFunc readFunc, System.IntPtr userData);

        public static AFDPropertyCollectionPtr Load(AFDCommon.AnotoReadFunc readFunc, System.IntPtr userData)
        {
            AFDPropertyCollectionPtr collectionPtr = pcLoad(readFunc, userData);

            if (collectionPtr == System.IntPtr.Zero)
            {
                // failed to load anything
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return collectionPtr;
        }

        // merge two property collections
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDPropertyCollectionPtr pcMerge(AFDPropertyCollectionPtr propCollectionDest, ref AFDPropertiesCollection propCollectionSrc);

        public static AFDPropertyCollectionPtr Merge(AFDPropertyCollectionPtr propCollectionDest, ref AFDPropertiesCollection propCollectionSrc)
        {
            AFDPropertyCollectionPtr collectionPtr = pcMerge(propCollectionDest, ref propCollectionSrc);

            if (collectionPtr == System.IntPtr.Zero)
            {
                // failed to merge
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return collectionPtr;
        }

        // create a property iterator
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern AFDPropertyIteratorPtr pcPropertyIteratorCreate(AFDPropertyCollectionPtr propCollectionSrc);

        public static AFDPropertyIteratorPtr PropertyIteratorCreate(AFDPropertyCollectionPtr propCollectionSrc)
        {
            AFDPropertyIteratorPtr propIteratorPtr = pcPropertyIteratorCreate(propCollectionSrc);

            if (propIteratorPtr == System.IntPtr.Zero)
            {
                // failed to create
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return propIteratorPtr;
        }

        // destroy a property iterator
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void pcPropertyIteratorDestroy(ref AFDPropertyIteratorPtr propIteratorSrc);

        public static void PropertyIteratorDestroy(ref AFDPropertyIteratorPtr propIteratorSrc)
        {
            pcPropertyIteratorDestroy(ref propIteratorSrc);
        }

        // check that a property iterator is at end
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern bool pcPropertyIteratorEnd(AFDPropertyIteratorPtr propIterator);

        public static bool PropertyIteratorEnd(AFDPropertyIteratorPtr propIterator)
        {
            if (propIterator.typedPointer == System.IntPtr.Zero)
                return true;

            return pcPropertyIteratorEnd(propIterator);
        }

        // get the next property in a property iterator
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr pcPropertyIteratorGetNextProperty(AFDPropertyIteratorPtr propIterator, ref int propertyID);

        public static string PropertyIteratorGetNextProperty(AFDPropertyIteratorPtr propIterator, ref int propertyID)
        {
            return Marshal.PtrToStringAnsi(pcPropertyIteratorGetNextProperty(propIterator, ref propertyID));
        }

        // start, or restart a property iterator
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern void pcPropertyIteratorStart(AFDPropertyIteratorPtr propIterator);

        public static void PropertyIteratorStart(AFDPropertyIteratorPtr propIterator)
        {
            pcPropertyIteratorStart(propIterator);
        }

        ///<summary>Remove a property from the collection
        /// </summary>
        /// <param name="propertyID">the id of the property to delete</param>
        /// <param name = "propCollection">the collection to remove the property from</param>
        /// <returns>The property, or 'null' if not found.</returns>

        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern String pcRemoveProperty(AFDPropertyCollectionPtr propCollection, int propertyID);

        public static String RemoveProperty(AFDPropertyCollectionPtr propCollection, int propertyID)
        {
            return pcRemoveProperty(propCollection, propertyID);
        }

        /// <summary>
        /// Save a property collection to a write callback
        /// </summary>
        /// <param name="propCollection">the collection to save</param>
        /// <param name="writeFunc">the write callback to store the data in</param>
        /// <param name="userData">user data</param>
        /// <returns>The number of bytes written or -1 on failure</returns>
        [DllImport("afpdocument_win32_dyn.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern int pcSave(AFDPropertyCollectionPtr propCollection, AFDCommon.AnotoWriteFunc writeFunc, System.IntPtr userData);

        public static int Save(AFDPropertyCollectionPtr propCollection, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {
            int bytesWritten = pcSave(propCollection, writeFunc, userData);

            if (bytesWritten == AFDCommon.ANOTO_ERROR)
            {
                // failed to write anything
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }

            return bytesWritten;
        }
    }
}
