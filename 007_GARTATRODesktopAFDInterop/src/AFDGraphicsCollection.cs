/*
 * Exposes the graphics-collection functions of afpdocument_win32_dyn.dll as static .NET methods.
 * Most of them turn a native failure signal into a Win32Exception built from the last Win32 error,
 * which SetLastError=true captures. Failure is signalled in three ways: a zero handle from the
 * creators and getters, AFDCommon.ANOTO_ERROR from Save and GetNumberOfElements, and a handle
 * still non-zero after a destroy. Handles from Create, CreateCopy and Load are released through
 * Destroy. Iteration runs ElementIteratorCreate, then IteratorStart, then a loop of IteratorEnd
 * and IteratorGetNextElement, then ElementIteratorDestroy.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GARTATRO.Desktop.AFD.Interop
{
	/// <summary>
	/// Holds no state of its own; every public method forwards straight to its extern twin, so any
	/// state lives behind the native handles the caller passes in.
	/// </summary>
	public static class AFDGraphicsCollection
	{
		#region Create/Destroy APIs

		// AFDGfxCollection Create(void);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcCreate")]
		internal static extern AFDGfxCollectionPtr gfxcCreate();
		public static AFDGfxCollectionPtr
		Create()
		{
			AFDGfxCollectionPtr result = gfxcCreate();
			if( result == IntPtr.Zero ) {
				// GetLastWin32Error is read right after the native call, before any other interop
				// can overwrite the saved error code.
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}

		// AFDGfxCollection CreateCopy(AFDGfxCollection collection);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcCreateCopy")]
		internal static extern AFDGfxCollectionPtr gfxcCreateCopy(AFDGfxCollectionPtr collection);
		/// <summary>
		/// The copy is a separate handle and needs its own Destroy call.
		/// </summary>
		public static AFDGfxCollectionPtr
		CreateCopy(AFDGfxCollectionPtr collection)
		{
			AFDGfxCollectionPtr result = gfxcCreateCopy( collection );
			if( result == IntPtr.Zero ) {
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}

		// void Destroy(AFDGfxCollection* collection);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcDestroy")]
		internal static extern void gfxcDestroy(ref AFDGfxCollectionPtr collectionPtr);
		/// <summary>
		/// The handle is passed by ref so the native side can clear the caller's variable, which
		/// guards against reuse after release.
		/// </summary>
		public static void
		Destroy(ref AFDGfxCollectionPtr collectionPtr)
		{
			gfxcDestroy( ref collectionPtr );
			// A handle still non-zero after the call is taken to mean the release failed.
			if( collectionPtr != IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
		}
		#endregion // Create/Destroy APIs

		#region Save/Load APIs

		// int Save(AFDGfxCollection gfxCollection, const char* basePath, AnotoWriteFunc writeFunc, void* userData);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcSave")]
		internal static extern int gfxcSave( AFDGfxCollectionPtr gfxCollection, string basePath, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData );
		/// <summary>
		/// Any return value other than ANOTO_ERROR is handed back to the caller unchanged.
		/// </summary>
		public static int
		Save( AFDGfxCollectionPtr gfxCollection, string basePath, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData )
		{
			int result = gfxcSave( gfxCollection, basePath, writeFunc, userData );
			// Only the exact ANOTO_ERROR value counts as failure, so other negative results get
			// through without an exception.
			if( result == AFDCommon.ANOTO_ERROR )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}

		// AFDGfxCollection Load(AnotoReadFunc readFunc, void* userData);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcLoad")]
		internal static extern AFDGfxCollectionPtr gfxcLoad( AFDCommon.AnotoReadFunc readFunc, IntPtr userData );

		public static AFDGfxCollectionPtr
		Load( AFDCommon.AnotoReadFunc readFunc, IntPtr userData )
		{
			AFDGfxCollectionPtr result = gfxcLoad( readFunc, userData );
			if( result == IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}
		#endregion // Save/Load APIs

		#region Add/Remove APIs

		// Bool AddElement(AFDGfxCollection collection, AFDGfxElement gfxElement, int propertyID);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcAddElement" )]
		internal static extern bool gfxcAddElement(AFDGfxCollectionPtr collectionPtr, AFDGfxElementPtr gfxElement, int propertyID);

		/// <summary>
		/// The native bool result is passed through unchecked, so a false return is not turned into
		/// an exception and the caller must test it.
		/// </summary>
		public static bool
		AddElement( AFDGfxCollectionPtr collectionPtr, AFDGfxElementPtr gfxElement, int propertyID )
		{
			return gfxcAddElement(collectionPtr, gfxElement, propertyID);
		}

		// int GetNumberOfElements(AFDGfxCollection collection);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcGetNumberOfElements" )]
		internal static extern int gfxcGetNumberOfElements(AFDGfxCollectionPtr collectionPtr);
		public static int
		GetNumberOfElements( AFDGfxCollectionPtr collectionPtr )
		{
			int result = gfxcGetNumberOfElements(collectionPtr);
			// A count equal to ANOTO_ERROR throws instead of being returned as a count.
			if(result == AFDCommon.ANOTO_ERROR) {
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}

		// void Merge(AFDGfxCollection gfxCollectionDest, AFDGfxCollection* gfxCollectionSrc);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcMerge" )]
		internal static extern void gfxcMerge( AFDGfxCollectionPtr gfxCollectionDest, ref AFDGfxCollectionPtr gfxCollectionSrc );
		/// <summary>
		/// The source is passed by ref, so the native code may change or clear the caller's source
		/// handle. No error check is made here.
		/// </summary>
		public static void
		Merge( AFDGfxCollectionPtr gfxCollectionDest, ref AFDGfxCollectionPtr gfxCollectionSrc )
		{
			gfxcMerge( gfxCollectionDest, ref gfxCollectionSrc );
		}

		// AFDGfxElement RemoveElement(AFDGfxCollection gfxCollection, int id);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcRemoveElement" )]
		internal static extern AFDGfxElementPtr gfxcRemoveElement( AFDGfxCollectionPtr gfxCollection, int elementID );
		public static AFDGfxElementPtr
		RemoveElement( AFDGfxCollectionPtr gfxCollection, int elementID )
		{
			AFDGfxElementPtr result = gfxcRemoveElement( gfxCollection, elementID );
			// A failed removal and an id that matches no element both yield zero here, and both
			// throw.
			if( result == IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}
		#endregion // Add/Remove APIs

		#region Iterator APIs

		// AFDGfxElementEnumerator ElementIteratorCreate(AFDGfxCollection gfxCollectionSrc);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcElementIteratorCreate" )]
		internal static extern AFDGfxEnumeratorPtr gfxcElementIteratorCreate(AFDGfxCollectionPtr gfxCollectionSrc);
		/// <summary>
		/// The enumerator returned here must later be released with ElementIteratorDestroy.
		/// </summary>
		public static AFDGfxEnumeratorPtr
		ElementIteratorCreate( AFDGfxCollectionPtr gfxCollectionSrc )
		{
			AFDGfxEnumeratorPtr result = gfxcElementIteratorCreate( gfxCollectionSrc );
			if( result == IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}

		// void ElementIteratorDestroy(AFDGfxElementEnumerator* gfxEnumeratorSrc);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcElementIteratorDestroy" )]
		internal static extern void gfxcElementIteratorDestroy( ref AFDGfxEnumeratorPtr gfxEnumeratorSrc );
		/// <summary>
		/// Mirrors Destroy: the native side clears the caller's enumerator variable, and a value
		/// left non-zero throws.
		/// </summary>
		public static void
		ElementIteratorDestroy( ref AFDGfxEnumeratorPtr gfxEnumeratorSrc )
		{
			gfxcElementIteratorDestroy( ref gfxEnumeratorSrc );
			if( gfxEnumeratorSrc != IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
		}

		// void IteratorStart(AFDGfxElementEnumerator gfxIterator);
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcIteratorStart")]
		internal static extern void gfxcIteratorStart(AFDGfxEnumeratorPtr gfxIterator);
		/// <summary>
		/// No result or error check is made. Call this before the first IteratorEnd or
		/// IteratorGetNextElement.
		/// </summary>
		public static void
		IteratorStart( AFDGfxEnumeratorPtr gfxIterator )
		{
			gfxcIteratorStart( gfxIterator );
		}

		// bool IteratorEnd(AFDGfxElementEnumerator gfxIterator );
		[DllImport("afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcIteratorEnd")]
		internal static extern bool gfxcIteratorEnd(AFDGfxEnumeratorPtr gfxIterator);
		public static bool
		IteratorEnd( AFDGfxEnumeratorPtr gfxIterator )
		{
			// An enumerator whose typedPointer is zero reports the end without calling native
			// code, so a loop over an unset iterator exits at once.
			if( gfxIterator.typedPointer == IntPtr.Zero )
				// Null iterator -- return true.
				return true;

			// Call the native wrapper.
			return gfxcIteratorEnd( gfxIterator );
		}

		// AFDGfxElement IteratorGetNextElement(AFDGfxElementEnumerator gfxIterator, long long* elementID);
		[DllImport( "afpdocument_win32_dyn.dll", SetLastError=true, CharSet=CharSet.Ansi, EntryPoint="gfxcIteratorGetNextElement" )]
		internal static extern AFDGfxElementPtr gfxcIteratorGetNextElement( AFDGfxEnumeratorPtr gfxIterator, ref Int64 elementID );
		/// <summary>
		/// elementID is filled in through ref as a 64-bit value, matching the native long long out
		/// parameter.
		/// </summary>
		public static AFDGfxElementPtr
		IteratorGetNextElement( AFDGfxEnumeratorPtr gfxIterator, ref Int64 elementID )
		{
			AFDGfxElementPtr result = gfxcIteratorGetNextElement( gfxIterator, ref elementID );
			// A zero element throws instead of marking the end, so callers should test IteratorEnd
			// before each call and not probe past the last element.
			if( result == IntPtr.Zero )
			{
				int error = Marshal.GetLastWin32Error();
				throw new Win32Exception(error);
			}
			return result;
		}
		#endregion // Iterator APIs
	}
}
