using System.Text;

namespace com.prilatro.gardetix.engine
{
	/// <summary>
	/// Provides information about the GardeTix memory consumption.
	/// <para> Instances of this class are immutable.</para>
	/// </summary>
	public sealed class MemoryStatistics
	{
		/// <summary>
		/// Returns the number of bytes currently allocated by the GardeTix SDK. </summary>
		/// <returns> number of bytes currently allocated
		/// @since 1.1 </returns>
		public uint CurrentMemoryUsage
		{
			get
			{
				return currentMemoryUsage;
			}
		}

		/// <summary>
		/// Returns the maximum number of bytes that have been allocated by the GardeTix SDK since start-up or the last
		/// <seealso cref="Engine.resetStatistics()"/>. </summary>
		/// <returns> maximum number of bytes allocated
		/// @since 1.1 </returns>
		public uint MaximumMemoryUsage
		{
			get
			{
				return maximumMemoryUsage;
			}
		}

		/// <summary>
		/// Returns the number of allocated blocks which have not yet been deallocated by the GardeTix SDK. </summary>
		/// <returns> number of allocated blocks
		/// @since 1.1 </returns>
		public uint CurrentAllocationCount
		{
			get
			{
				return currentAllocationCount;
			}
		}

		/// <summary>
		/// Returns the total number of allocated blocks by the GardeTix SDK since start-up or the last
		/// <seealso cref="Engine.resetStatistics()"/>.
		/// </summary>
		/// <returns> number of allocated blocks
		/// @since 1.1 </returns>
		public uint TotalAllocationCount
		{
			get
			{
				return totalAllocationCount;
			}
		}

		/// <summary>
		/// Returns an informative address-independent representation of this instance. </summary>
		/// <returns> a string representation of this instance </returns>
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append("MemoryStatistics(");
			buffer.Append(currentMemoryUsage);
			buffer.Append(',');
			buffer.Append(maximumMemoryUsage);
			buffer.Append(',');
			buffer.Append(currentAllocationCount);
			buffer.Append(',');
			buffer.Append(totalAllocationCount);
			buffer.Append(')');
			return buffer.ToString();
		}

		public override bool Equals(object obj)
		{
			MemoryStatistics stats = obj as MemoryStatistics;
			return stats != null && (currentMemoryUsage == stats.currentMemoryUsage && maximumMemoryUsage == stats.maximumMemoryUsage && currentAllocationCount == stats.currentAllocationCount && totalAllocationCount == stats.totalAllocationCount);
		}

		public override int GetHashCode()
		{
			int result = 17;
			result = 37 * result + (int) currentMemoryUsage;
			result = 37 * result + (int) maximumMemoryUsage;
			result = 37 * result + (int) currentAllocationCount;
			result = 37 * result + (int) totalAllocationCount;
			return result;
		}

		private readonly uint currentMemoryUsage;
		private readonly uint maximumMemoryUsage;
		private readonly uint currentAllocationCount;
		private readonly uint totalAllocationCount;

		internal MemoryStatistics(uint currentMemoryUsage, uint maximumMemoryUsage, uint currentAllocationCount, uint totalAllocationCount)
		{
			this.currentMemoryUsage = currentMemoryUsage;
			this.maximumMemoryUsage = maximumMemoryUsage;
			this.currentAllocationCount = currentAllocationCount;
			this.totalAllocationCount = totalAllocationCount;
		}
	}
}
