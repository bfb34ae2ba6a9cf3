/*
 * Unpacks image entries from a RAR archive into a per-archive folder under the user's application
 * data, and turns them into grid items. InitCompressedFile must run first. It records the archive
 * and sets ImageLocation, which every extraction and the path check use as their destination.
 * CollectImages resets the grid model and starts a worker thread running CollectRarImages. That
 * method reads each header and skips folders, dot-named files, non-images and entries that would
 * land outside ImageLocation, builds an item for each remaining entry, then lays out the grid and
 * starts the thumbnail thread. UnrarImage later re-extracts a single item using the entry info
 * kept in its Tag.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
    [ToolboxItem(false)]	
    public class CrystalRarCollector : CrystalFileCollector, ICrystalCompressedCollector
    {
        #region ICrystalCompressedCollector Members
		private string _unpackLocationRoot = string.Empty;
		private string _rarFileName = string.Empty;
		protected Thread _collectRarThread = null;
		/// <summary>
		/// _rarFile is shared by CompressedFile, UncompressFiles and the worker thread;
		/// CollectImages sets it to null so the next read of CompressedFile builds a fresh
		/// instance.
		/// </summary>
		protected Schematrix.Unrar _rarFile = null;
		public string UnpackLocationRoot
		{
			get { return _unpackLocationRoot; }
			set { _unpackLocationRoot = value; }
		}

		public string CompressedFileName
		{
			get { return _rarFileName; }
			set { _rarFileName = value; }
		}

		public object CompressedFile
		{
			get 
			{ 
				if( CompressedFileName == null || CompressedFileName == string.Empty )
				{
					return null;
				}

				// A new Unrar instance is made when none exists or the cached one reports a
				// different archive path than CompressedFileName.
				if( _rarFile == null || _rarFile.ArchivePathName != CompressedFileName )
				{
					_rarFile = new Schematrix.Unrar();
				}

				return _rarFile;
			}
		}

		public void InitCompressedFile( string compressedFileName )
		{
			// A null, empty or missing path returns silently and leaves CompressedFileName and
			// ImageLocation as they were.
			if( compressedFileName == null || compressedFileName == string.Empty || !File.Exists( compressedFileName ) )
			{
				return;
			}

			CompressedFileName = compressedFileName;

			int imageHash = compressedFileName.ToLower().GetHashCode();
			
			// Make the folder path for this image file's unpacked location
			string unpackLocation = UnpackLocationRoot;
			unpackLocation += Path.DirectorySeparatorChar;
			unpackLocation += imageHash.ToString();
			this.ImageLocation = unpackLocation;

			// The trailing separator marks the value as a folder, and the folder is created here
			// so extraction has a destination.
			this.ImageLocation += Path.DirectorySeparatorChar;

			if( !Directory.Exists( ImageLocation ) )
			{
				Directory.CreateDirectory( ImageLocation );
			}
		}

		public bool UncompressFiles()
		{
			try
			{
				_rarFile = (Schematrix.Unrar)CompressedFile;
				// Extracts every entry that passes the same filters as CollectRarImages but,
				// unlike that method, never checks for files already on disk; any exception ends
				// the loop, is logged and gives false.
				_rarFile.Open( CompressedFileName, Schematrix.Unrar.OpenMode.Extract );
				_rarFile.DestinationPath = ImageLocation;

				while( _rarFile.ReadHeader() )
				{
					if( _rarFile.CurrentFile.IsDirectory )
					{
						_rarFile.Skip();
					}
					else
					{
						string fileNameWithoutPath = CrystalTools.GetFileNameWithoutPath(_rarFile.CurrentFile.FileName);
						// Entries whose bare file name starts with a dot are skipped; an empty
						// name passes this test and falls through to the image check.
						if( fileNameWithoutPath.Length > 0 && fileNameWithoutPath[0] == '.' )
						{
							_rarFile.Skip();
						}
						else
						{
							if( !CrystalTools.IsFileImage(_rarFile.CurrentFile.FileName) || !IsEntryInsideImageLocation(_rarFile.CurrentFile.FileName) )
							{
								_rarFile.Skip();
							}
							else
							{
								_rarFile.Extract();
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
                CrystalLogger.LogException("CrystalRarCollector UncompressFiles", ex);
				return false;
			}
			finally
			{
				_rarFile?.Close();
			}

			return true;
		}

		public bool RemovedUncompressedFiles()
		{
			try
			{
				// Deletes the whole unpack folder of the current archive recursively; a missing
				// folder still counts as success, and any failure is logged and yields false.
				if( Directory.Exists( ImageLocation ) )
				{
					Directory.Delete( ImageLocation, true );
				}
				return true;
			}
            catch (Exception e)
            {
                CrystalLogger.LogException("RemovedUncompressedFiles", e);
            }
			return false;
		}
        #endregion
		#region Public Methods
		public CrystalRarCollector()
		{
			// Unpack Location is for storing extracted images
			StringBuilder unpackLocation = new StringBuilder();
			unpackLocation.Append( Application.UserAppDataPath );
			unpackLocation.Append( Path.DirectorySeparatorChar );
			unpackLocation.Append( "unpack" );
			this.UnpackLocationRoot = unpackLocation.ToString();
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Resolves the entry name against ImageLocation and accepts it only when the full path
		/// still starts with that folder. The separator appended first stops a sibling such as
		/// ...\123456 from matching the base ...\12345, and an entry like ..\a.jpg resolves to the
		/// parent and is rejected. An empty ImageLocation means the current directory, and a name
		/// GetFullPath cannot handle is logged and rejected.
		/// </summary>
		private bool IsEntryInsideImageLocation( string entryName )
		{
			try
			{
				string basePath = Path.GetFullPath( string.IsNullOrEmpty( ImageLocation ) ? "." : ImageLocation );
				if( !basePath.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
				{
					basePath += Path.DirectorySeparatorChar;
				}
				string fullPath = Path.GetFullPath( Path.Combine( basePath, entryName ) );
				return fullPath.StartsWith( basePath, StringComparison.OrdinalIgnoreCase );
			}
			catch( Exception e )
			{
				CrystalLogger.LogException("IsEntryInsideImageLocation", e);
				return false;
			}
		}

		protected virtual void SetToolTipText( ref CrystalImageItem theImage, Schematrix.RARFileInfo entry )
		{
            var toolTip = new StringBuilder();
			toolTip.Append( theImage.ImageName );
			toolTip.Append("\n");
			toolTip.Append( entry.FileTime.ToShortDateString() );
			toolTip.Append("\nType: ");
			string imageFileType = CrystalTools.GetFileExtension( entry.FileName);
			if( imageFileType != string.Empty )
			{
				// Drops the first character, so an extension returned as .jpg shows as JPG Image;
				// an empty extension stays empty.
				imageFileType = imageFileType.Remove(0,1);
			}
			
			theImage.ImageFormatString = imageFileType.ToUpper();
			toolTip.Append( theImage.ImageFormatString  );
			toolTip.Append( " Image" );
			toolTip.Append("\nSize: ");
			theImage.ImageSize = CrystalTools.FormatFileSizeString( entry.UnpackedSize );
			toolTip.Append( theImage.ImageSize );
			theImage.ToolTipText = toolTip.ToString();
		}

		protected virtual void SetImageAttributes( ref CrystalImageItem theImage, Schematrix.RARFileInfo entry )
		{
			theImage.LastWriteTime = entry.FileTime;
			// The archive holds one time per entry, so both creation and last-write times take it.
			theImage.CreationTime = entry.FileTime;

			SetImageFormat( ref theImage, CrystalTools.GetFileExtension( entry.FileName ) );
		}
		#endregion
		#region Public Overriden Methods
		public override void KillCollectionThread()
		{
			if( _collectRarThread != null )
			{
				// The RAR worker is aborted before the base class stops its own threads.
				_collectRarThread.Abort();
				_collectRarThread = null;
			}

			base.KillCollectionThread ();
		}

		public override bool CollectImages()
		{
			// Clear and recalulate grid ?
			if( CompressedFileName == null || CompressedFileName == string.Empty || !File.Exists(CompressedFileName) )
			{
				return false;
			}

			if( GridViewList == null )
			{
				return false;
			}
				 
			// Start afresh clear everything from memory
			PurgeImages();
			
			// Create the file model container

			_gridModel = new CrystalImageGridModel();
			_gridModel.View = GridViewList[0];

			// Clearing _rarFile makes CompressedFile build a new Unrar when the worker reads it.
			_rarFile = null;

			// Kill any current working unpack thread
			KillCollectionThread();

			_collectRarThread = new Thread( new ThreadStart( CollectRarImages ) );
			// Returns true as soon as the worker starts; items and thumbnails arrive
			// asynchronously.
			_collectRarThread.Start();

			return true;
		}
		#endregion
		#region Protected
		protected bool UnrarImage( CrystalImageItem imageItem )
		{
			Schematrix.Unrar unrar = new Schematrix.Unrar();
			try
			{
				unrar.Open( CompressedFileName, Schematrix.Unrar.OpenMode.Extract );
				unrar.DestinationPath = ImageLocation;

				// Tag must hold the RARFileInfo set by CollectRarImages, or the cast throws, which
				// is logged and gives false. A separate Unrar is opened, so the shared _rarFile is
				// left untouched.
				Schematrix.RARFileInfo entryMatch = (Schematrix.RARFileInfo)imageItem.Tag;

				while( unrar.ReadHeader() )
				{
					// Headers are scanned in order until the first entry with the same name; a
					// match failing the path check, or no match at all, gives false.
					if( unrar.CurrentFile.FileName == entryMatch.FileName )
					{
						if( !IsEntryInsideImageLocation( unrar.CurrentFile.FileName ) )
						{
							return false;
						}
						unrar.Extract();
						return true;
					}
					else
					{
						unrar.Skip();
					}
				}
			}
			catch( Exception e )
			{
                CrystalLogger.LogException("UnrarImage", e);
			}
			finally
			{
				unrar.Close();
			}

			return false;
		}


		protected void CollectRarImages()
		{
			try
			{
				_rarFile = (Schematrix.Unrar)CompressedFile;
				_rarFile.Open( CompressedFileName, Schematrix.Unrar.OpenMode.Extract );
				_rarFile.DestinationPath = ImageLocation;

				// Make a temp holding list for faster sorting
				List<CrystalImageItem> imageList = new List<CrystalImageItem>();

				while( _rarFile.ReadHeader() )
				{
					if( _rarFile.CurrentFile.IsDirectory )
					{
						_rarFile.Skip();
					}
					else
					{
						string fileNameWithoutPath = CrystalTools.GetFileNameWithoutPath(_rarFile.CurrentFile.FileName);
						if( fileNameWithoutPath.Length > 0 && fileNameWithoutPath[0] == '.' )
						{
							_rarFile.Skip();
						}
						else
						{
							if( !CrystalTools.IsFileImage(_rarFile.CurrentFile.FileName) || !IsEntryInsideImageLocation(_rarFile.CurrentFile.FileName))
							{
								_rarFile.Skip();
							}
							else
							{
								//	Create a image item
								CrystalImageItem theItem = CreateCrystalImage();
								theItem.ImageLocation = ImageLocation;
								theItem.ImageName = _rarFile.CurrentFile.FileName;
								// Tag keeps the archive entry so UnrarImage can find it again
								// later.
								theItem.Tag = _rarFile.CurrentFile;

								SetToolTipText( ref theItem, _rarFile.CurrentFile );
								SetImageAttributes( ref theItem, _rarFile.CurrentFile );
                                
                                if (GridViewList != null)
                                {
                                    theItem.BorderColor = GridViewList[0].CellBorderColor;
                                }

                                // Sets the item's thumbnail folder from its ImageLocation before
                                // the item joins the list.
                                Thumbnailer.AdjustThumbLocation(theItem);

								imageList.Add( theItem );

								// Entries already on disk from an earlier run are skipped rather
								// than extracted again.
								if( !File.Exists( theItem.ImageFullPath ) )
								{
									_rarFile.Extract();
								}
								else
								{
									// Skip this image  is aleady there
									_rarFile.Skip();
								}					
							}
						}
					}
				}

				// Add collected images to model
				_gridModel.AddList( imageList );

				// Quick sort the pre-sorted images
				SortCrystalList( CrystalSortType.ImageName, true, imageList );
			}
			catch( Exception e )
			{
                CrystalLogger.LogException("CollectRarImages", e);
				// On any failure the grid is neither laid out nor given a thumbnail thread.
				return;
			}
			finally
			{
				_rarFile?.Close();
			}

			// Layout the grid
			_gridModel.CalculateVirtualGrid();

			// Start collecting thumbnails in this thread
			_collectThread = new Thread( new ThreadStart( CollectThumbnailImages ) );
			// The thumbnail thread takes the cultures of the current thread.
			_collectThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			_collectThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			_collectThread.Start();

			// Must call it or horrible threading errors occur here
			UpdateResizeVirtualGrid();
		}
		#endregion
	}
}
