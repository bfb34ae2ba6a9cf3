using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
	/// <summary>
	/// <code>IStructuredInput</code> is an interface for service input where the data is structured (the strokes do not
	/// overlap, and they are entered one after the other) and the coordinate values of the input points are stored in
	/// 16-bit integers ('short' or 'Int16' in C#).
	/// 
	/// Coordinate origin is the top left corner, the x-axis goes to the right and the y-axis goes to the bottom. 
	/// </summary>
	public sealed class ShortStructuredInput : StructuredInput, IShortStructuredInput
	{
		/// <summary>
		/// Factory method for creating instances of <seealso cref="ShortStructuredInput"/>. Structured input is used to feed
		/// data to engine services. </summary>
		/// <param name="engine"> </param>
		/// <returns> a newly created instance owned by the given engine </returns>
		/// <exception cref="NullReferenceException"> if the given engine is <code>null</code> </exception>
		public static unsafe ShortStructuredInput Create(com.prilatro.gardetix.engine.Engine engine)
		{
			if (engine == null)
			{
				throw new NullReferenceException("invalid parent engine: null is not allowed");
			}
			return new ShortStructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_ShortStructuredInput));
		}

		private static readonly IShortStructuredInputInvoker iShortStructuredInputInvoker = new IShortStructuredInputInvoker();

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetCoordinateResolution"/>
		public void SetCoordinateResolution(short resolution)
		{
			iShortStructuredInputInvoker.SetCoordinateResolution(this, resolution);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetGuideBox"/>
		public void SetGuideBox(short x, short y, short width, short height)
		{
			iShortStructuredInputInvoker.SetGuideBox(this, x, y, width, height);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline)
		{
			iShortStructuredInputInvoker.SetGuideLines(this, baseline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline, short toMidline)
		{
			iShortStructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetGuideLines"/>
		public void SetGuideLines(short baseline, short toMidline, short toAscender, short toDescender)
		{
			iShortStructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap)
		{
			iShortStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline)
		{
			iShortStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.SetMultipleGuideLines"/>
		public void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline, short toAscender, short toDescender)
		{
			iShortStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.AddStroke"/>
		public void AddStroke(GetPointCount getPointCount, GetShortX getShortX, GetShortY getShortY)
		{
			iShortStructuredInputInvoker.AddStroke(this, getPointCount, getShortX, getShortY);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.AddStroke"/>
		public void AddStroke(IShortStroke stroke)
		{
			iShortStructuredInputInvoker.AddStroke(this, stroke);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.AddStroke"/>
		public void AddStroke(short[] x, short[] y)
		{
			iShortStructuredInputInvoker.AddStroke(this, x, y);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.AddStroke"/>
		public void AddStroke(short[] x, uint xOffset, short[] y, uint yOffset, uint count)
		{
			iShortStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		/// <seealso cref="IShortStructuredInput.AddStroke"/>
		public void AddStroke(short[] x, uint xOffset, uint xStride, short[] y, uint yOffset, uint yStride, uint count)
		{
			iShortStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
		}

		/// <summary>
		/// Creates and returns a copy of this instance </summary>
		/// <returns> a copy of this instance </returns>
		public new ShortStructuredInput Clone()
		{
			return (ShortStructuredInput) base.Clone();
		}

		internal unsafe ShortStructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}
