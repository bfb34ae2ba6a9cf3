/*
 * Wraps raw native pointers in one small struct per kind of object, so that an IntPtr going to or
 * from native code carries its own compile-time type. Every struct here holds a single public
 * IntPtr field and nothing else, so it has the size and layout of a plain pointer. Each struct
 * defines implicit conversions from and to IntPtr, so a typed value fits wherever an IntPtr is
 * expected and back again. C# applies at most one user-defined conversion implicitly, so one typed
 * pointer cannot silently turn into another; it has to pass through IntPtr with an explicit cast.
 */
using System;

namespace GARTATRO.Desktop.AFD.Interop
{
	/// <summary>
	/// The default value of this and every sibling struct wraps IntPtr.Zero. Neither conversion
	/// checks for zero, so a null pointer passes through in both directions unchanged.
	/// </summary>
	public struct AFDPageTemplatePtr
	{
		/// <summary>
		/// The field is public and writable, so any holder can repoint it. The struct is copied by
		/// value, so changing one copy leaves the other copies as they were.
		/// </summary>
		public IntPtr typedPointer;

		public static implicit operator AFDPageTemplatePtr(IntPtr ptr)
		{
			// No initializer is needed here: assigning the only field makes the whole struct
			// definitely assigned, so the return below compiles without a constructor call.
			AFDPageTemplatePtr result;
			result.typedPointer = ptr;
			return result;
		}

		/// <summary>
		/// The reverse conversion just reads the field back, so a round trip returns the same
		/// value; for example, wrapping 0x1000 and converting it back yields 0x1000.
		/// </summary>
		public static implicit operator IntPtr(AFDPageTemplatePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// This type is unrelated to AFDPageTemplatePtr even though the layout is the same. Passing a
	/// page template wrapper where this type is expected fails to compile unless it is written as
	/// (AFDPropertyCollectionPtr)(IntPtr)value.
	/// </summary>
	public struct AFDPropertyCollectionPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDPropertyCollectionPtr(IntPtr ptr)
		{
			AFDPropertyCollectionPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDPropertyCollectionPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Copying this wrapper copies only the address. Two copies refer to the same native object,
	/// and advancing it through one copy is seen through the other.
	/// </summary>
	public struct AFDPropertyIteratorPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDPropertyIteratorPtr(IntPtr ptr)
		{
			AFDPropertyIteratorPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDPropertyIteratorPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// A bare IntPtr argument converts implicitly through the operator below. The typing therefore
	/// stops two different wrapped kinds from being mixed, but it does not stop raw pointers.
	/// </summary>
	public struct AFDShapePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDShapePtr(IntPtr ptr)
		{
			AFDShapePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDShapePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same single-field pattern; nothing here reads or checks the memory the pointer refers to.
	/// </summary>
	public struct AFDPointPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDPointPtr(IntPtr ptr)
		{
			AFDPointPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDPointPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern as the wrappers above, with the same implicit conversions in both directions.
	/// </summary>
	public struct AFDLineSegmentPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDLineSegmentPtr(IntPtr ptr)
		{
			AFDLineSegmentPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDLineSegmentPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern. Converting between this type and AFDEllipsePtr still needs the explicit
	/// two-step cast through IntPtr.
	/// </summary>
	public struct AFDRectanglePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDRectanglePtr(IntPtr ptr)
		{
			AFDRectanglePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDRectanglePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDEllipsePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDEllipsePtr(IntPtr ptr)
		{
			AFDEllipsePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDEllipsePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDPolygonPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDPolygonPtr(IntPtr ptr)
		{
			AFDPolygonPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDPolygonPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDPolylinePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDPolylinePtr(IntPtr ptr)
		{
			AFDPolylinePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDPolylinePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDStrokePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDStrokePtr(IntPtr ptr)
		{
			AFDStrokePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDStrokePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern. No relationship between this type and the other shape wrappers is expressed in
	/// code, so converting between them always goes through IntPtr.
	/// </summary>
	public struct AFDCompositePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDCompositePtr(IntPtr ptr)
		{
			AFDCompositePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDCompositePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern as the other iterator wrappers, each of which is a distinct type with no shared
	/// base or interface.
	/// </summary>
	public struct AFDTransactionIteratorPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDTransactionIteratorPtr(IntPtr ptr)
		{
			AFDTransactionIteratorPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDTransactionIteratorPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDAreaCollectionPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDAreaCollectionPtr(IntPtr ptr)
		{
			AFDAreaCollectionPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDAreaCollectionPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern; the struct carries no count or length, only the address.
	/// </summary>
	public struct AFDStrokeCollectionPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDStrokeCollectionPtr(IntPtr ptr)
		{
			AFDStrokeCollectionPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDStrokeCollectionPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDShapeIteratorPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDShapeIteratorPtr(IntPtr ptr)
		{
			AFDShapeIteratorPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDShapeIteratorPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern, declared without a blank line before its first operator; the members match the
	/// other wrappers.
	/// </summary>
	public struct AFDStrokeStreamPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDStrokeStreamPtr(IntPtr ptr)
		{
			AFDStrokeStreamPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDStrokeStreamPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// This type is named as a handle rather than a pointer but is built the same way: one IntPtr
	/// with implicit conversions in both directions.
	/// </summary>
	public struct AFDTransactionHandle
	{
		public IntPtr typedPointer;
		public static implicit operator AFDTransactionHandle(IntPtr ptr)
		{
			AFDTransactionHandle result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDTransactionHandle tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern; the list wrapper exposes no way to reach the individual items.
	/// </summary>
	public struct AFDTransactionListPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDTransactionListPtr(IntPtr ptr)
		{
			AFDTransactionListPtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDTransactionListPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// The conversion to IntPtr lets this wrapper go straight to an IntPtr parameter with no cast.
	/// </summary>
	public struct AFDGfxElementPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxElementPtr(IntPtr ptr)
		{
			AFDGfxElementPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxElementPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern; no text content is held on the managed side, only the address.
	/// </summary>
	public struct AFDGfxTextPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDGfxTextPtr(IntPtr ptr)
		{
			AFDGfxTextPtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDGfxTextPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDGfxImagePtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDGfxImagePtr(IntPtr ptr)
		{
			AFDGfxImagePtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDGfxImagePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDGfxBoxPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDGfxBoxPtr(IntPtr ptr)
		{
			AFDGfxBoxPtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDGfxBoxPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern. This type and AFDGfxPidgetPtr below are separate types, so neither converts
	/// implicitly into the other.
	/// </summary>
	public struct AFDGfxPidgetBoxPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxPidgetBoxPtr(IntPtr ptr)
		{
			AFDGfxPidgetBoxPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxPidgetBoxPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern. The colour components are not copied into managed fields; only the pointer is
	/// stored.
	/// </summary>
	public struct AFDGfxRGBColorPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxRGBColorPtr(IntPtr ptr)
		{
			AFDGfxRGBColorPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxRGBColorPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern as the RGB wrapper above, and a distinct type from it.
	/// </summary>
	public struct AFDGfxCMYKColorPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxCMYKColorPtr(IntPtr ptr)
		{
			AFDGfxCMYKColorPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxCMYKColorPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDGfxScalePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxScalePtr(IntPtr ptr)
		{
			AFDGfxScalePtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxScalePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern; the struct records no bounds or size for the drawing area.
	/// </summary>
	public struct AFDGfxDrawingAreaPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDGfxDrawingAreaPtr(IntPtr ptr)
		{
			AFDGfxDrawingAreaPtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDGfxDrawingAreaPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDGfxPatternPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxPatternPtr(IntPtr ptr)
		{
			AFDGfxPatternPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxPatternPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	public struct AFDGfxPidgetPtr
	{
		public IntPtr typedPointer;
		public static implicit operator AFDGfxPidgetPtr(IntPtr ptr)
		{
			AFDGfxPidgetPtr result;
			result.typedPointer = ptr;
			return result;
		}
		public static implicit operator IntPtr(AFDGfxPidgetPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// Same pattern. The name of this type differs from AFDGfxPatternPtr, so the compiler keeps the
	/// two apart even though their layouts match.
	/// </summary>
	public struct AFDGfxClearPatternPtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxClearPatternPtr(IntPtr ptr)
		{
			AFDGfxClearPatternPtr result;
			result.typedPointer = ptr;
			return result;
		}

		public static implicit operator IntPtr(AFDGfxClearPatternPtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}

	/// <summary>
	/// This is the last wrapper and follows the same pattern: a single IntPtr field with implicit
	/// conversions both ways.
	/// </summary>
	public struct AFDGfxDotcodePtr
	{
		public IntPtr typedPointer;

		public static implicit operator AFDGfxDotcodePtr(IntPtr ptr)
		{
			AFDGfxDotcodePtr result;
			result.typedPointer = ptr;
			return result;
		}

		/// <summary>
		/// Only the field is returned. The struct has no finalizer and no Dispose, so the pointer's
		/// lifetime stays with whatever code produced it.
		/// </summary>
		public static implicit operator IntPtr(AFDGfxDotcodePtr tPtr)
		{
			return tPtr.typedPointer;
		}
	}
}
