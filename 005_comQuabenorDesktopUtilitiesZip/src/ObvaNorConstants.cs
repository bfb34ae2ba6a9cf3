/*
 * Holds the fixed numbers the zip reader and writer compare against: record signatures,
 * compression method codes and a header length.
 */
using System;

namespace com.Quabenor.Desktop.Utilities.Zip
{
	class ObvaNorConstants
	{
		/// <summary>
		/// Each signature equals the record's first four bytes read little-endian with
		/// BinaryReader.ReadUInt32.
		/// </summary>
		public const UInt32 LocalFileHeaderSignature = 0x04034b50;
		public const UInt32 DataDescriptorSignature = 0x08074b50;
		public const UInt32 ArchiveExtraDataRecordSignature = 0x08064b50;

		public const UInt32 CentralDirectoryStructure_FileHeaderSignature = 0x02014b50;
		public const UInt32 CentralDirectoryStructure_DigitalSignatureSignature = 0x05054b50;

		public const UInt32 Zip64EndOfCentralDirectoryRecordSignature = 0x06064b50;
		public const UInt32 Zip64EndOfCentralDirectoryLocatorSignature = 0x07064b50;

		public const UInt32 EndOfCentralDirectoryRecordSignature = 0x06054b50;

		/// <summary>
		/// Method codes as stored in headers: 0 keeps data as is, 8 marks deflated data.
		/// </summary>
		public const ushort STORED = 0;
		public const ushort DEFLATED = 8;
		/// <summary>
		/// Fixed byte length of a local file header, before its name and extra field.
		/// </summary>
		public const int LOCHDR = 30;
	}
}
