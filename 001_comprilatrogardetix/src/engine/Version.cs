using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace com.prilatro.gardetix.engine
{
	/// <summary>
	/// Represents a version number. <code>Version</code> objects are immutable.
	/// </summary>
	public sealed class Version
	{
		private static readonly Regex REGEX = new Regex("^(\\d{1,3})\\.(\\d{1,3})(\\.(\\d{0,5}))?$");
		private readonly uint version;

		/// <summary>
		/// Returns a <code>Version</code> object with the requested version number. The requested version number  must
		/// conform to the following syntax: <tt>Major '.' Minor [ '.' Revision ]</tt> 
		/// where:
		///  <ul>
		///    <li><tt>Major</tt> is the major version number (0 .. 127)
		///    <li><tt>Minor</tt> is the minor version number (0 .. 127)
		///    <li><tt>Revision</tt> is the revision version number (0 .. 32767)
		///  </ul> </summary>
		/// <param name="version"> to be evaluated </param>
		/// <returns> a <code>Version</code> object representing the requested version. </returns>
		/// <exception cref="ArgumentException"> if the version representation does not compply with the expected syntax or when one
		/// of the version numbers is out of range. </exception>
		public static Version ValueOf(string version)
		{
			if (version == null)
			{
				throw new NullReferenceException("version");
			}
			Match matcher = REGEX.Match(version);
			if (matcher.Success)
			{
				try
				{
					uint major = Convert.ToUInt32(matcher.Groups[1].Value, CultureInfo.InvariantCulture);
					uint minor = Convert.ToUInt32(matcher.Groups[2].Value, CultureInfo.InvariantCulture);
					uint revision;
					if (matcher.Groups[3].Length != 0)
					{
						revision = Convert.ToUInt32(matcher.Groups[4].Value, CultureInfo.InvariantCulture);
					}
					else
					{
						revision = 0;
					}
					return new Version(major, minor, revision);
				}
				catch (Exception e)
				{
					throw new ArgumentException("invalid version format: " + version, e);
				}
			}
			else
			{
				throw new ArgumentException("invalid version format: " + version);
			}
		}

		/// <summary>
		/// Returns the major version number. Major version number is in the 0 ... 127 range. </summary>
		/// <returns> major version number </returns>
		public uint Major
		{
			get
			{
				return (version >> 24) & 0xff;
			}
		}

		/// <summary>
		/// Returns the minor version number. Minor version number is in the 0 ... 127 range. </summary>
		/// <returns> minor version number </returns>
		public uint Minor
		{
			get
			{
				return (version >> 16) & 0xff;
			}
		}

		/// <summary>
		/// Returns the revision version number. Revision version number is in the 0 ... 32767 range. </summary>
		/// <returns> revision version number </returns>
		public uint Revision
		{
			get
			{
				return (version) & 0xffff;
			}
		}

		/// <summary>
		/// Constructs a new version instance. A revision version number of 0 is assumed. </summary>
		/// <param name="major"> the major version number (must be in the 0 ... 127 range) </param>
		/// <param name="minor"> the minor version number (must be in the 0 ...127 range) </param>
		/// <exception cref="ArgumentException"> if one of the version numbers is out of its admissible range. </exception>
		public Version(uint major, uint minor)
		{
			if (major > 127)
			{
				throw new ArgumentException("invalid major version number: must lie in the 0 ... 127 range");
			}
			if (minor > 127)
			{
				throw new ArgumentException("invalid minor version number: must lie in the 0 ... 127 range");
			}
			this.version = (major << 24) | (minor << 16);
		}

		/// <summary>
		/// Constructs a new version instance. </summary>
		/// <param name="major"> the major version number (must be in the 0 ... 127 range) </param>
		/// <param name="minor"> the minor version number (must be in the 0 ...127 range) </param>
		/// <param name="revision"> the revision version number (must be in the 0 ... 32767 range) </param>
		/// <exception cref="ArgumentException"> if one of the version numbers is out of its admissible range. </exception>
		public Version(uint major, uint minor, uint revision)
		{
			if (major > 127)
			{
				throw new ArgumentException("invalid major version number: must lie in the 0 ... 127 range");
			}
			if (minor > 127)
			{
				throw new ArgumentException("invalid minor version number: must lie in the 0 ... 127 range");
			}
			if (revision > 32767)
			{
				throw new ArgumentException("invalid revision version number: must lie in the 0 ... 32767 range");
			}
			this.version = (major << 24) | (minor << 16) | revision;
		}

		public Version(uint version)
		{
			if ((version & 0xff000000) != 0)
			{
				this.version = version;
			}
			else
			{
				this.version = (version & 0xff0000) << 8 | (version & 0xff) << 16;
			}
		}

		/// <summary>
		/// Returns an informative string representation of this instance. </summary>
		/// <returns> a string representation of this instance </returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder(5);
			builder.Append(Major);
			builder.Append('.');
			builder.Append(Minor);
			builder.Append('.');
			builder.Append(Revision);
			return builder.ToString();
		}

		public override bool Equals(object obj)
		{
			Version that = obj as Version;
			return that != null && (version == that.version);
		}

		public override int GetHashCode()
		{
			return (int) version;
		}

		public uint Value
		{
			get
			{
				return version;
			}
		}
	}
}
