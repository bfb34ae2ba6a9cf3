using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
	/// <summary>
	/// <code>IUnstructuredInput</code> is an interface for service input where the data is not structured (the strokes can
	/// overlap, and they are not entered one after the other) and the coordinate values of the input points are stored in
	/// 16-bit integers ('short' or 'Int16' in C#)..
	/// 
	/// Coordinate origin is the top left corner, the x-axis goes to the right and the y-axis goes to the bottom. 
	/// </summary>
	public sealed class ShortUnstructuredInput : UnstructuredInput, IShortUnstructuredInput
	{
		/// <summary>
		/// Factory method for creating instances of <seealso cref="ShortUnstructuredInput"/>. Unstructured input is used to feed
		/// data to engine services. </summary>
		/// <param name="engine"> </param>
		/// <returns> a newly created instance owned by the given engine </returns>
		/// <exception cref="NullReferenceException"> if the given engine is <code>null</code> </exception>
		public static unsafe ShortUnstructuredInput Create(com.prilatro.gardetix.engine.Engine engine)
		{
			if (engine == null)
			{
				throw new NullReferenceException("invalid parent engine: null is not allowed");
			}
			return new ShortUnstructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_ShortUnstructuredInput));
		}

		private static readonly IShortUnstructuredInputInvoker iShortUnstructuredInputInvoker = new IShortUnstructuredInputInvoker();

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetCoordinateResolution"/>
		public void SetCoordinateResolution(short resolution)
		{
			iShortUnstructuredInputInvoker.SetCoordinateResolution(this, resolution);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetGuideBox"/>
		public void SetGuideBox(short x, short y, short width, short height)
		{
			iShortUnstructuredInputInvoker.SetGuideBox(this, x, y, width, height);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline)
		{
			iShortUnstructuredInputInvoker.SetGuideLines(this, baseline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline, short toMidline)
		{
			iShortUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline, short toMidline, short toAscender, short toDescender)
		{
			iShortUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap)
		{
			iShortUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline)
		{
			iShortUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline, short toAscender, short toDescender)
		{
			iShortUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.AddStroke"/>
		public void AddStroke(GetPointCount getPointCount, GetShortX getShortX, GetShortY getShortY)
		{
			iShortUnstructuredInputInvoker.AddStroke(this, getPointCount, getShortX, getShortY);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.AddStroke"/>
		public void AddStroke(IShortStroke stroke)
		{
			iShortUnstructuredInputInvoker.AddStroke(this, stroke);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.AddStroke"/>
		public void AddStroke(short[] x, short[] y)
		{
			iShortUnstructuredInputInvoker.AddStroke(this, x, y);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.AddStroke"/>
		public void AddStroke(short[] x, uint xOffset, short[] y, uint yOffset, uint count)
		{
			iShortUnstructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortUnstructuredInput.AddStroke"/>
		public void AddStroke(short[] x, uint xOffset, uint xStride, short[] y, uint yOffset, uint yStride, uint count)
		{
			iShortUnstructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
		}

		/// <summary>
		/// Creates and returns a copy of this instance </summary>
		/// <returns> a copy of this instance </returns>
		public new ShortUnstructuredInput Clone()
		{
			return (ShortUnstructuredInput) base.Clone();
		}

		internal unsafe ShortUnstructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}
