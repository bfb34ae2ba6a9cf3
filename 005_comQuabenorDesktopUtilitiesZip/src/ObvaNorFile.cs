using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace com.Quabenor.Desktop.Utilities.Zip
{
	public class ObvaNorFile
	{
		public string FilePath { get; set; }
		public ObvaNorCentralDirectoryStructure CentralDirectoryStructure { get; set; }
		public ObvaNorEndOfCentralDirectoryRecord EndOfCentralDirectoryRecord { get; set; }

		public ObvaNorFile()
		{
			CentralDirectoryStructure = new ObvaNorCentralDirectoryStructure();
			EndOfCentralDirectoryRecord = new ObvaNorEndOfCentralDirectoryRecord();
		}

		public ObvaNorFile(string path)
		{
			FilePath = path;
			CentralDirectoryStructure = new ObvaNorCentralDirectoryStructure();
			EndOfCentralDirectoryRecord = new ObvaNorEndOfCentralDirectoryRecord();
		}

		public List<ObvaNorFileItem> GetFileItems()
		{
			var items = new List<ObvaNorFileItem>();
			foreach (ObvaNorCentralDirectoryStructureHeader dirHeader in CentralDirectoryStructure.HeaderList)
			{
				items.Add(new ObvaNorFileItem(dirHeader));
			}
			return items;
		}

		public bool Read()
		{
			if (FilePath == null)
			{
				throw new InvalidOperationException("No valid FilePath exists");
			}

			return Read(FilePath);
		}

		public bool Read(string path)
		{
			FilePath = path;

			if (!File.Exists(path))
			{
				return true;
			}
			using (var br = new BinaryReader(File.OpenRead(path)))
			{
				long pos = br.BaseStream.Length;
				int range = 22; /* Minimum location */
				uint sig;

				//takes range sequentially from 22 then incrementing until 1000 
				do
				{
					//decrement the position of the binaryreader
					long seekPos = pos - range;
					if (seekPos < 0)
					{
						throw new InvalidZipFileFormatException("EndOfCentralDirectoryRecord signature missing(1)");
					}

					br.BaseStream.Position = seekPos;
					sig = br.ReadUInt32();

					//Signature found, break out of loop
					if (sig == ObvaNorConstants.EndOfCentralDirectoryRecordSignature)
					{
						break;
					}

				} while (range++ < 1000);

				if (sig != ObvaNorConstants.EndOfCentralDirectoryRecordSignature)
				{
					throw new InvalidZipFileFormatException("EndOfCentralDirectoryRecord signature missing(2)");
				}

				//Read in EndOfCentralDirectoryRecord struct
				EndOfCentralDirectoryRecord = new ObvaNorEndOfCentralDirectoryRecord();
				EndOfCentralDirectoryRecord.Read(br);

				br.BaseStream.Position = EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory;
				sig = br.ReadUInt32();
				if (sig != ObvaNorConstants.CentralDirectoryStructure_FileHeaderSignature)
				{
					if (sig == ObvaNorConstants.EndOfCentralDirectoryRecordSignature)
					{
						//  there are no entries in this zip file
						CentralDirectoryStructure = new ObvaNorCentralDirectoryStructure();
						return true;
					}
					else
					{
						throw new InvalidZipFileFormatException("CentralDirectoryStructure signature missing");
					}
				}

				//  seek back to beginning of header
				br.BaseStream.Position -= 4;

				//  read in directory structures
				CentralDirectoryStructure = new ObvaNorCentralDirectoryStructure();
				CentralDirectoryStructure.Read(br);

				return true;
			}
		}

		public void ExtractItemsFromFolder(string srcFolder, string destPath)
		{
			foreach (ObvaNorCentralDirectoryStructureHeader header in CentralDirectoryStructure.HeaderList)
			{
				if (header.FileName.ToUpper().StartsWith(srcFolder.ToUpper()) && header.FileName.Length > srcFolder.Length && "/\\".IndexOf(header.FileName[srcFolder.Length]) >= 0)
				{
					if (header.FileName.EndsWith("/") || header.FileName.EndsWith(@"\"))
					{
						//  there's a directory here, and it starts with the name of the directory
						//  we're looking for; try to create the diretory
						string newDir = header.FileName.Substring(srcFolder.Length + 1);
						if (newDir.Length > 1 && !String.IsNullOrEmpty(Path.GetDirectoryName(newDir)) && !Directory.Exists(Path.Combine(destPath, Path.GetDirectoryName(newDir))))
						{
							string newDirPath = Path.Combine(destPath, Path.GetDirectoryName(newDir));
							if (!IsWithinFolder(destPath, newDirPath))
							{
								throw new InvalidZipFileFormatException("Entry name points outside the destination folder: " + header.FileName);
							}
							Directory.CreateDirectory(newDirPath);
						}
					}
					else
					{
						//  there's a file here, and the filename starts with the name of the directory we're looking for;
						//  append the rest of the filename to the destination path, to create the full output path, and
						//  extract the header to that location
						string newFile = header.FileName.Substring(srcFolder.Length + 1);
						string fullPath = Path.Combine(destPath, Path.GetDirectoryName(newFile));
						if (!IsWithinFolder(destPath, fullPath))
						{
							throw new InvalidZipFileFormatException("Entry name points outside the destination folder: " + header.FileName);
						}
						ExtractFile(header, fullPath, false);
					}
				}
			}
		}

		public void ExtractItem(string itemName, string destPath)
		{
			ExtractItem(itemName, destPath, true);
		}

		public void ExtractItem(string itemName, string destPath, bool keepRelativeFilePath)
		{
			//  fix the filename passed in to use forward slashes instead of backslashes
			//  (since that's how zips store directory info)
			foreach (ObvaNorCentralDirectoryStructureHeader header in CentralDirectoryStructure.HeaderList)
			{
				string itemNameToFind = itemName.Replace('\\', '/');
				if (header.FileName.ToUpper().StartsWith(itemNameToFind.ToUpper()))
				{
					ExtractFile(header, destPath, keepRelativeFilePath);
				}
			}
		}

		public void ExtractItem(string itemName, Stream destStream)
		{
			//  fix the filename passed in to use forward slashes instead of backslashes
			//  (since that's how zips store directory info)
			foreach (ObvaNorCentralDirectoryStructureHeader header in CentralDirectoryStructure.HeaderList)
			{
				string itemNameToFind = itemName.Replace('\\', '/');
				if (header.FileName.ToUpper().StartsWith(itemNameToFind.ToUpper()))
				{
					ExtractFile(header, destStream);
				}
			}
		}

		public void ExtractAll(string destPath)
		{
			foreach (ObvaNorCentralDirectoryStructureHeader header in CentralDirectoryStructure.HeaderList)
			{
				ExtractFile(header, destPath, true);
			}
		}

		private void ExtractFile(ObvaNorCentralDirectoryStructureHeader cdsh, string basePath, bool keepRealtiveFilePath)
		{
			//  sanity check
			if (basePath == null)
			{
				throw new ArgumentNullException("basePath cannot be null");
			}

			string filePath = cdsh.FileName.StartsWith("/") ? cdsh.FileName.Substring(1) : cdsh.FileName;
			if (!keepRealtiveFilePath)
			{
				filePath = Path.GetFileName(filePath);
			}

			//  append the relative path name portion of the output file name to basePath
			filePath = Path.Combine(basePath, filePath);
			if (!IsWithinFolder(basePath, filePath))
			{
				throw new InvalidZipFileFormatException("Entry name points outside the destination folder: " + cdsh.FileName);
			}

			//  make sure the target path actually exists; we want to do this before
			//  checking for directory signature so we can create any "virtual" directories
			//  without explicit directory entries
			if (!String.IsNullOrEmpty(Path.GetDirectoryName(filePath)) && !Directory.Exists(Path.GetDirectoryName(filePath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			}

			//  Check for a directory -- if we're a directory, then just return
			if (cdsh.FileName.EndsWith("/") || cdsh.FileName.EndsWith(@"\"))
			{
				return;
			}

			using (var fs = new FileStream(filePath, FileMode.Create))
			{
				ExtractFile(cdsh, fs);
				fs.Flush();
			}
		}

		private static bool IsWithinFolder(string folder, string path)
		{
			string folderFull = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string pathFull = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path);
			return pathFull.Equals(folderFull, StringComparison.OrdinalIgnoreCase)
				|| pathFull.StartsWith(folderFull + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}

		private void ExtractFile(ObvaNorCentralDirectoryStructureHeader cdsh, Stream outStream)
		{
			string fileName = cdsh.FileName;

			//  sanity check
			if (outStream == null)
			{
				throw new ArgumentNullException("stream cannot be null");
			}

			//  Check for a directory -- if we're a directory, then just return
			if (fileName.EndsWith("/") || fileName.EndsWith(@"\"))
			{
				return;
			}

			if (cdsh.Encrypted)
			{
				throw new InvalidOperationException("Encrypted files not currently supported");
			}

			if (cdsh.UnsupportedCompressionMethod)
			{
				throw new InvalidOperationException("Unsupported compression  method: " + cdsh.CompressionMethod.ToString("X"));
			}

			using (BinaryReader br = new BinaryReader(File.OpenRead(FilePath)))
			{
				//  seek to the begginning of the local file header
				br.BaseStream.Position = cdsh.RelativeOffsetOfLocalHeader;
				var sig = br.ReadUInt32();
				if (sig != ObvaNorConstants.LocalFileHeaderSignature)
				{
					throw new InvalidZipFileFormatException("LocalFileHeader signature missing: " + fileName);
				}

				ObvaNorLocalFileHeader lfh = new ObvaNorLocalFileHeader();
				lfh.Read(br);

				//  NOTE:  we can't use BinaryReader because the file data might be
				//  compressed and that would screw up the read position of
				using (var archiveStream = br.BaseStream)
				{
					using (var inStream = cdsh.Compressed ? new DeflateStream(archiveStream, CompressionMode.Decompress, true) : archiveStream)
					{
						using (var checkedStream = new ObvaNorCrc32Stream(inStream))
						{
							//  copy out to output
							uint dataLength = cdsh.UncompressedSize;

							uint bufferLength = 1048576;
							byte[] buffer = new byte[bufferLength];

							uint bytesRead = 0;
							while (bytesRead < dataLength)
							{
								uint bytesLeft = dataLength - bytesRead;
								uint bytesToReadNow = bytesLeft > bufferLength ? bufferLength : bytesLeft;

								int readNow = checkedStream.Read(buffer, 0, (int)bytesToReadNow);
								if (readNow <= 0)
								{
									throw new InvalidZipFileFormatException("File data ends early: " + fileName);
								}
								outStream.Write(buffer, 0, readNow);
								outStream.Flush();
								bytesRead += (uint)readNow;
							}
						}
					}
				}
			}
		}

		public void AddItem(string physicalPath)
		{
			AddItem(physicalPath, "");
		}

		public void AddItem(string physicalPath, string relativePath)
		{
			AddItem(physicalPath, relativePath, true);
		}

		/// <summary>
		/// Adds an item to the zip, compressing it.
		/// </summary>
		/// <param name="physicalPath">The physical path on disk. Can be a folder or a file</param>
		public void AddItem(string physicalPath, string relativePath, bool compress)
		{
			if (this.IsFolder(physicalPath))
			{
				//add stuff in subfolder
				string[] files = Directory.GetFiles(physicalPath);
				foreach (string file in files)
				{
					this.AddFileItem(file, Path.Combine(relativePath, System.IO.Path.GetFileName(physicalPath)), compress);
				}
				//recursively call add for each subfolder
				string[] dirs = Directory.GetDirectories(physicalPath);
				foreach (string path in dirs)
				{
					this.AddItem(path, Path.Combine(relativePath, System.IO.Path.GetFileName(physicalPath)), compress);
				}
			}
			else
			{
				this.AddFileItem(physicalPath, relativePath, compress);
			}
		}

		/// <summary>
		/// Checks a path to see if it is a folder
		/// </summary>
		/// <param name="path">the path to check</param>
		/// <returns>true if the path is a folder, otherwise false</returns>
		private bool IsFolder(string path)
		{
			return (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory;
		}

		private void AddFileItem(string physicalPath, string relativePath, bool compress)
		{
			if (this.FilePath == null)
			{
				throw new InvalidOperationException("No valid FilePath exists");
			}

			var fileInfo = new FileInfo(physicalPath);

			ObvaNorLocalFileHeader localHeader = new ObvaNorLocalFileHeader();

			localHeader.VersionNeededToExtract = 20;
			localHeader.GeneralPurposeBitFlag = 0;
			localHeader.CompressionMethod = ObvaNorConstants.STORED;
			localHeader.LastModFileTime = 0;
			localHeader.LastModFileDate = 0;
			localHeader.Crc32 = 0;
			localHeader.CompressedSize = 0;
			localHeader.UncompressedSize = (uint)fileInfo.Length;

			//use forward slashes only to be compliant with note locker server expectation
			localHeader.FileName = Path.Combine(relativePath, System.IO.Path.GetFileName(physicalPath)).Replace("\\", "/");
			localHeader.FileNameLength = (ushort)System.Text.Encoding.UTF8.GetByteCount(localHeader.FileName);
			if (localHeader.FileNameLength != localHeader.FileName.Length)
			{
				//  the name is UTF-8 outside ASCII: general-purpose bit 11 tells other readers so
				localHeader.GeneralPurposeBitFlag |= 0x0800;
			}
			localHeader.ExtraFieldLength = 0;
			localHeader.ExtraField = null;

			//  open the zip file for update
			using (var fs = new FileStream(this.FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
			{
				using (var bw = new BinaryWriter(fs))
				{
					//  where the actual header for this file will go 
					//  NOTE: with this implementation, we're overriting the centralDirStructure each time
					UInt32 rva = EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory;
					bw.BaseStream.Position = rva;

					//  _WRITE_ the local file header out to the destination file; it will compute
					//  a bunch of stuff including the CRC, compressed/uncompressed sizes, etc. based on
					//  the data stream you pass in
					localHeader.Write(bw);

					//  write the data out to the file
					//  remember the begining position of the data
					UInt32 dataStart = (UInt32)bw.BaseStream.Position;
					UInt32 crc32;
					WriteFileData(physicalPath, compress, bw, out crc32);

					//  check to see if compressing makes the file smaller -- if not, redo the
					//  write without compressing
					bool bCompressedFile = compress;
					if (compress)
					{
						UInt32 compressedSize = (UInt32)bw.BaseStream.Position - dataStart;
						if (compressedSize >= localHeader.UncompressedSize)
						{
							//  deflating the file made it bigger -- bad deflater!
							//  re-write the file w/ compression off
							bw.BaseStream.Position = dataStart;
							WriteFileData(physicalPath, false, bw, out crc32);
							bCompressedFile = false;
						}
					}

					//  cheat and write out the crc to the passed in local header, 
					//  so we can use it for the cdirheader without re-reading it back in
					localHeader.Crc32 = crc32;
					localHeader.CompressionMethod = bCompressedFile
						? ObvaNorConstants.DEFLATED
						: ObvaNorConstants.STORED;
					localHeader.CompressedSize = (UInt32)bw.BaseStream.Position - dataStart;

					//  create central dir header and copy appropriate fields -- this code will
					//  cause of data loss if somebody passes in archives with odd minimum requirements, 
					//  or other things we aren't writing out or keeping around (e.g. digital signatures)
					var centralDirHeader = new ObvaNorCentralDirectoryStructureHeader();
					centralDirHeader.VersionMadeBy = 0;
					centralDirHeader.VersionNeededToExtract = localHeader.VersionNeededToExtract;
					centralDirHeader.GeneralPurposeBitFlag = localHeader.GeneralPurposeBitFlag;
					centralDirHeader.CompressionMethod = localHeader.CompressionMethod;
					centralDirHeader.LastModFileTime = 0;
					centralDirHeader.LastModFileDate = 0;
					centralDirHeader.Crc32 = localHeader.Crc32;
					centralDirHeader.CompressedSize = localHeader.CompressedSize;
					centralDirHeader.UncompressedSize = localHeader.UncompressedSize;
					centralDirHeader.DiskNumberStart = 0;
					centralDirHeader.InternalFileAttributes = 0;
					centralDirHeader.ExternalFileAttributes = 0x00000020 /* file archive */ | 0;
					centralDirHeader.RelativeOffsetOfLocalHeader = rva;

					centralDirHeader.FileNameLength = localHeader.FileNameLength;
					centralDirHeader.FileName = localHeader.FileName;

					centralDirHeader.ExtraFieldLength = localHeader.ExtraFieldLength;
					centralDirHeader.ExtraField = localHeader.ExtraField;

					centralDirHeader.FileCommentLength = 0;
					centralDirHeader.FileComment = "";

					//  jam this directory header onto the central directory structure
					this.CentralDirectoryStructure.HeaderList.Add(centralDirHeader);

					UInt32 centralDirPosition = (UInt32)fs.Position;

					//  write the local header out
					bw.BaseStream.Position = rva;
					localHeader.Write(bw);
					bw.BaseStream.Position = centralDirPosition;

					//  write the central dir (*everything*) out
					this.CentralDirectoryStructure.Write(bw);

					//  write end of central dir record 
					EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory = centralDirPosition;
					EndOfCentralDirectoryRecord.SizeOfTheCentralDirectory = (UInt32)(bw.BaseStream.Position - centralDirPosition);
					EndOfCentralDirectoryRecord.TotalNumberOfEntries += 1;
					EndOfCentralDirectoryRecord.TotalNumberOfEntriesOnThisDisk = EndOfCentralDirectoryRecord.TotalNumberOfEntries;
					//  don't need to do anything for CommentLength, CommentLength, and Comment because they're getting written out
					//  the same as they were read in

					//  write out the EOCDR
					EndOfCentralDirectoryRecord.Write(bw);
				}
			}
		}

		private void WriteFileData(string srcFilePath, bool compress, BinaryWriter bw, out UInt32 crc32)
		{
			using (var deflateMaybeStream = compress ? new DeflateStream(bw.BaseStream, CompressionMode.Compress, true) : null)
			{
				using (var crc32Stream = compress ? new ObvaNorCrc32Stream(deflateMaybeStream) : new ObvaNorCrc32Stream(bw.BaseStream))
				{
					using (var srcFile = File.OpenRead(srcFilePath))
					{
						var dataLength = (uint)srcFile.Length;

						uint bufferLength = 1048576;
						byte[] buffer = new byte[bufferLength];

						uint bytesRead = 0;
						while (bytesRead < dataLength)
						{
							uint bytesLeft = dataLength - bytesRead;
							uint bytesToReadNow = bytesLeft > bufferLength ? bufferLength : bytesLeft;
							srcFile.Read(buffer, 0, (int)bytesToReadNow);
							crc32Stream.Write(buffer, 0, (int)bytesToReadNow);
							bytesRead += bytesToReadNow;
						}

						//  finally, write out the number crunching done by the crc32 class and return it
						crc32 = crc32Stream.Crc32;
					}
				}
			}
		}

		public void RemoveItem(string itemName)
		{
			if (CentralDirectoryStructure == null)
				throw new InvalidOperationException("Zip file has not been read yet");

			//  find the CentralDirStructureHeaders we're supposed to remove
			List<ObvaNorCentralDirectoryStructureHeader> headersToRemove = new List<ObvaNorCentralDirectoryStructureHeader>();
			foreach (var cdsh in CentralDirectoryStructure.HeaderList)
			{
				if (cdsh.FileName.ToUpper().StartsWith(itemName.ToUpper()))
				{
					headersToRemove.Add(cdsh);
				}
			}

			if (headersToRemove.Count == 0)
			{
				//  no items to remove, so return
				return;
			}

			//  first, remove all of those items from the header
			foreach (var cdsh in headersToRemove)
			{
				CentralDirectoryStructure.HeaderList.Remove(cdsh);
			}

			//  next, read in the local headers in order, and write out them out to 
			//  a temporary file, deleting any files that need to be deleted
			string tempFileName = this.FilePath + ".tmp";
			using (var srcLocalDirFs = new FileStream(this.FilePath, FileMode.Open))
			{
				using (var newLocalDirFs = new FileStream(tempFileName, FileMode.Create))
				{
					using (var br = new BinaryReader(srcLocalDirFs))
					{
						using (var bw = new BinaryWriter(newLocalDirFs))
						{
							foreach (var cdsh in CentralDirectoryStructure.HeaderList)
							{
								long pos = bw.BaseStream.Position;
								//  we lose a lot of data here too -- we need to only purge off directory signatures
								//  and digital signatures from local file headers -- stuff before and after the bit flag we're
								//  pretty safe writing out ourselves, but anything after that isn't safe
								cdsh.GeneralPurposeBitFlag &= 0xFFF7;

								//  skip past the source local file header to the start of its data
								br.BaseStream.Position = cdsh.RelativeOffsetOfLocalHeader;
								br.ReadUInt32();
								new ObvaNorLocalFileHeader().Read(br);

								//  write the local file header out to the new file
								ObvaNorLocalFileHeader lfh = new ObvaNorLocalFileHeader(cdsh);
								lfh.Write(bw);

								UInt32 totalDataSize = cdsh.CompressedSize;
								UInt32 bufferLength = 1048576;

								UInt32 bytesRead = 0;
								while (bytesRead < totalDataSize)
								{
									UInt32 bytesLeft = totalDataSize - bytesRead;
									UInt32 bytesToReadNow = bytesLeft > bufferLength ? bufferLength : bytesLeft;

									bw.Write(br.ReadBytes((int)bytesToReadNow));
									bytesRead += bytesToReadNow;
								}
								//  we use this to update the central dir structures below -- we might have got
								//  passed an stream with a longer filename than us, so we're getting in where we can
								//  fudge that length
								cdsh.RelativeOffsetOfLocalHeader = (UInt32)(pos);
							}

							//  write the new central dir structure to the file
							//  remember the rva of this so we can set it in the EOCDR
							UInt32 newCentralDirRva = (UInt32)bw.BaseStream.Position;
							CentralDirectoryStructure.Write(bw);

							//  write out new EOCDR
							EndOfCentralDirectoryRecord.NumberOfThisDisk = 0;
							EndOfCentralDirectoryRecord.NumberOfTheDiskWithTheStart = 0;
							EndOfCentralDirectoryRecord.TotalNumberOfEntriesOnThisDisk = (UInt16)CentralDirectoryStructure.HeaderList.Count;
							EndOfCentralDirectoryRecord.TotalNumberOfEntries = (UInt16)CentralDirectoryStructure.HeaderList.Count;
							EndOfCentralDirectoryRecord.SizeOfTheCentralDirectory = (UInt32)(bw.BaseStream.Position - newCentralDirRva);
							EndOfCentralDirectoryRecord.OffsetOfStartOfCentralDirectory = newCentralDirRva;

							//  don't need to do anything for CommentLength, CommentLength, and Comment because they're getting written out
							//  the same as they were read in

							EndOfCentralDirectoryRecord.Write(bw);
						}
					}
				}
			}

			//  overwrite the source zip file w/ the throttled zip file
			File.Delete(this.FilePath);
			File.Move(tempFileName, this.FilePath);
		}
	}
}
