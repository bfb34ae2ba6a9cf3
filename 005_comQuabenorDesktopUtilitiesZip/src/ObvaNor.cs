/*
 * Static entry points that each open a zip archive through a fresh ObvaNorFile and run one
 * operation on it: extract one item, extract all items, remove an item, add an item or list the
 * entries. Every call re-reads the archive, so no state is kept between calls.
 */
using System.Collections.Generic;
using System.IO;

// Does platform -independent zip manipulation

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public static class ObvaNor
  {
    #region Static Public Members
    public static bool ExtractItem( string zipFile, string destFolder, string itemToExtract )
    {
      ObvaNorFile lszf = new ObvaNorFile( );
      if ( lszf.Read( zipFile ) )
      {
        lszf.ExtractItem( itemToExtract, destFolder, true );
      }

      // The result reports only whether the zip file exists after the call. A failed Read skips
      // the extraction but still returns true if the file is there. ExtractAll and RemoveItem
      // return the same way.
      return File.Exists( zipFile );
    }

    public static bool ExtractAll( string zipFile, string destFolder )
    {
      ObvaNorFile lszf = new ObvaNorFile( );
      if ( lszf.Read( zipFile ) )
      {
        lszf.ExtractAll( destFolder );
      }
      return File.Exists( zipFile );
    }

    public static bool RemoveItem( string zipFile, string itemToRemove )
    {
      ObvaNorFile lsz = new ObvaNorFile( );
      if ( lsz.Read( zipFile ) )
      {
        lsz.RemoveItem( itemToRemove );
      }

      return File.Exists( zipFile );
    }

    public static bool AddItem( string zipFile, string physicalPath, string relativePath )
    {
      return AddItem( zipFile, physicalPath, relativePath, true );
    }

    /// <summary>
    /// Here ObvaNorFile gets the path at construction, and AddItem runs whatever Read returns. The
    /// method returns true whenever no exception escapes.
    /// </summary>
    public static bool AddItem( string zipFile, string physicalPath, string relativePath, bool compress )
    {
      ObvaNorFile lsz = new ObvaNorFile( zipFile );
      lsz.Read( );
      lsz.AddItem( physicalPath, relativePath, compress );
      return true;
    }

    public static List<ObvaNorFileItem> GetFileItems( string zipFile )
    {
      ObvaNorFile lsz = new ObvaNorFile( );
      if ( lsz.Read( zipFile ) )
      {
        return lsz.GetFileItems( );
      }
      return new List<ObvaNorFileItem>( );
    }

    #endregion
  }
}
