/*
 * Stand-in for the Schematrix Unrar wrapper, which drives the Windows-only native unrar.dll: a plain
 * replacement so the project's code can run here. It reads the archive with the SharpCompress RAR
 * reader, one entry after another: ReadHeader moves to the next entry and fills CurrentFile, Skip
 * passes it by, Extract writes it below DestinationPath (sub-folders created as needed); the
 * archive file is let go when ReadHeader finds no more entries, or by Close.
 * Only the members the project calls are here.
 */
using System;
using System.IO;
using SharpCompress.Readers;
using SharpCompress.Readers.Rar;

namespace Schematrix
{
	public class RARFileInfo
	{
		public string FileName;
		public bool IsDirectory;
		public long UnpackedSize;
		public DateTime FileTime;
	}

	public class Unrar
	{
		public enum OpenMode { List, Extract }

		private Stream _stream;
		private RarReader _reader;
		private string _archivePathName = string.Empty;
		private string _destinationPath = string.Empty;
		private RARFileInfo _currentFile;

		public string ArchivePathName { get { return _archivePathName; } }
		public string DestinationPath { get { return _destinationPath; } set { _destinationPath = value; } }
		public RARFileInfo CurrentFile { get { return _currentFile; } }

		public void Open(string archivePathName, OpenMode openMode)
		{
			Close();
			_archivePathName = archivePathName;
			_stream = File.OpenRead(archivePathName);
			_reader = RarReader.Open(_stream, new ReaderOptions());
		}

		public bool ReadHeader()
		{
			_currentFile = null;
			if (_reader == null)
				return false;
			if (!_reader.MoveToNextEntry())
			{
				Close();
				return false;
			}
			var e = _reader.Entry;
			_currentFile = new RARFileInfo
			{
				FileName = e.Key,
				IsDirectory = e.IsDirectory,
				UnpackedSize = e.Size,
				// RAR 5 entry times come as UTC; the caller compares and shows local times
				FileTime = e.LastModifiedTime is DateTime t && t.Kind == DateTimeKind.Utc ? t.ToLocalTime() : e.LastModifiedTime ?? DateTime.MinValue
			};
			return true;
		}

		// The reader passes an entry's data by itself on the next ReadHeader.
		public void Skip()
		{
			if (_currentFile == null)
				throw new InvalidOperationException("No current entry.");
		}

		public void Extract()
		{
			if (_currentFile == null)
				throw new InvalidOperationException("No current entry.");
			string target = Path.Combine(_destinationPath ?? string.Empty, _currentFile.FileName);
			if (_currentFile.IsDirectory)
			{
				Directory.CreateDirectory(target);
				return;
			}
			string folder = Path.GetDirectoryName(target);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			using (var output = File.Create(target))
				_reader.WriteEntryTo(output);
		}

		public void Close()
		{
			_reader?.Dispose();
			_stream?.Dispose();
			_reader = null;
			_stream = null;
			_currentFile = null;
		}
	}
}
