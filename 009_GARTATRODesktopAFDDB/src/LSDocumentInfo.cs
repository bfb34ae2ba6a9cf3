/*
 * Wraps a native document and its info block, reading each metadata field live through the interop
 * getters. A document can be opened by file name or by an existing handle, and the object then
 * owns it: Close or Dispose closes it and zeroes both handles. Save writes every field back to the
 * info block and persists the document, but only when the native dirty flag is set.
 */
using System;
using System.Text;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
  public class LSDocumentInfo : IDisposable
  {
    /// <summary>
    /// The trailing space lets fallbacks such as UNKNOWN_STRING + "Author." read "Unknown Author.".
    /// </summary>
    private const string UNKNOWN_STRING           = "Unknown ";
    /// <summary>
    /// Both handles are zero when no document is open. The info handle is only a reference obtained
    /// from the parent document.
    /// </summary>
    private AFDAnotoDocumentPtr  m_pParent            = (AFDAnotoDocumentPtr)IntPtr.Zero;
    private AFDDocumentInfoPtr   m_pDocumentInfo      = (AFDDocumentInfoPtr)IntPtr.Zero;

    /// <summary>
    /// If Open returns a zero handle, no exception is raised. The object then stays empty, its
    /// getters return fallbacks, and GetPageIndexFromAddress throws.
    /// </summary>
    public LSDocumentInfo(String sFileName)    
    {
      if (String.IsNullOrEmpty(sFileName)) { throw new Exception("Invalid LSDocument specified."); }
      AFDAnotoDocumentPtr  pDoc = AFD.Interop.AFDDocument.Open(sFileName);
      if (pDoc != IntPtr.Zero)
      {
        m_pParent = pDoc;
        m_pDocumentInfo = AFD.Interop.AFDDocument.GetReferenceToInfo(pDoc);
      }
    }

    /// <summary>
    /// The native call also reports a book index, which is discarded here. Only the page index is
    /// returned.
    /// </summary>
    public int GetPageIndexFromAddress(UInt64 address)
    {
      if (m_pParent == IntPtr.Zero) { throw new ArgumentNullException("Invalid LSDocument Pointer reference."); }

      int page_index = 0;
      int book_index = 0;
      AFD.Interop.AFDDocument.GetPageNumberFromPA(m_pParent, address, ref page_index, ref book_index);
      return page_index;
    }

    /// <summary>
    /// The caller's handle is adopted, so a later Close on this object closes that document.
    /// </summary>
    public LSDocumentInfo(AFDAnotoDocumentPtr doc)
    {
      if (doc == IntPtr.Zero) { throw new ArgumentNullException("Invalid LSDocument pointer specified."); }
      m_pParent = doc;
      m_pDocumentInfo = AFD.Interop.AFDDocument.GetReferenceToInfo(doc);
    }
    /// <summary>
    /// Repeated calls do no harm, because Close zeroes the parent handle and skips the native close
    /// afterwards.
    /// </summary>
    public void Dispose() { Close(); }
    public void Close()
    {
      if (m_pParent != IntPtr.Zero)
      {
        AFD.Interop.AFDDocument.Close(ref m_pParent);
        m_pParent = (AFDAnotoDocumentPtr)IntPtr.Zero;
      }
      // The info handle is cleared unconditionally because it points into the parent document and
      // is invalid once that document is closed.
      m_pDocumentInfo = (AFDDocumentInfoPtr)IntPtr.Zero;
    }
    public void Save()
    {
      // This check runs before the handle check, so calling Save with no open document and nothing
      // modified returns quietly instead of throwing.
      if (!isModified) { return; }
      if (m_pParent == IntPtr.Zero) { throw new ArgumentNullException("Invalid LSDocument Pointer reference."); }

      // The info reference is fetched again. Each setter below is then given the value just read
      // through the matching getter on that same reference.
      m_pDocumentInfo = AFD.Interop.AFDDocument.GetReferenceToInfo(m_pParent);
      AFDDocumentInfo.setAFDVersion(m_pDocumentInfo, this.AFDVersion);
      AFDDocumentInfo.setAuthor(m_pDocumentInfo, this.author);
      AFDDocumentInfo.setBackgrounds(m_pDocumentInfo, this.backGrounds);
      AFDDocumentInfo.setCurrentCopy(m_pDocumentInfo, this.currentCopy);
      AFDDocumentInfo.setFileType(m_pDocumentInfo, this.fileType);
      AFDDocumentInfo.setGUID(m_pDocumentInfo, this.GUID);
      AFDDocumentInfo.setInfoVersion(m_pDocumentInfo, this.documentVersion);
      AFDDocumentInfo.setOwner(m_pDocumentInfo, this.owner);
      AFDDocumentInfo.setPageStart(m_pDocumentInfo, this.pageStart);
      AFDDocumentInfo.setPageStop(m_pDocumentInfo, this.pageStop);
      AFDDocumentInfo.setTargetURI(m_pDocumentInfo, this.targetURI);
      AFDDocumentInfo.setTitle(m_pDocumentInfo, this.title);
      AFDDocumentInfo.setTotalCopies(m_pDocumentInfo, this.copies);
      // Persisting goes through the parent document, not the info block.
      AFD.Interop.AFDDocument.Save(m_pParent);
    }

    public AFDDocumentInfoPtr anotoPtr   { get { return m_pDocumentInfo; } }
    /// <summary>
    /// Reports false when there is no info block, which makes Save a no-op.
    /// </summary>
    public bool isModified               { get { return (m_pDocumentInfo != IntPtr.Zero)?AFDDocumentInfo.isDirty(m_pDocumentInfo):false; } }
    public int copies                    { get { return (m_pDocumentInfo != IntPtr.Zero)?AFDDocumentInfo.getTotalCopies(m_pDocumentInfo):0; }  }
    /// <summary>
    /// Each string getter reads into a 255-character buffer. With no info block it returns either
    /// an empty string or, for the version, author and owner fields, an "Unknown" text.
    /// </summary>
    public String title                  { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getTitle(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return ""; } }
    public String targetURI              { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getTargetURI(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return ""; } }
    public UInt64 pageStop               { get { return (m_pDocumentInfo != IntPtr.Zero)?AFDDocumentInfo.getPageStop(m_pDocumentInfo):0; } }
    public UInt64 pageStart              { get { return (m_pDocumentInfo != IntPtr.Zero)?AFDDocumentInfo.getPageStart(m_pDocumentInfo):0; } }
    public int currentCopy               { get { return (m_pDocumentInfo != IntPtr.Zero)?AFDDocumentInfo.getCurrentCopy(m_pDocumentInfo):0; } }
    public String backGrounds            { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getBackgrounds(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return ""; } }
    public String fileType               { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getFileType(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return ""; } }
    public String documentVersion        { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getInfoVersion(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return UNKNOWN_STRING+"Document Version."; } }
    public String AFDVersion             { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getAFDVersion(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return UNKNOWN_STRING+"Version."; } }
    public String author                 { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getAuthor(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return UNKNOWN_STRING+"Author."; } }
    public String owner                  { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getOwner(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return UNKNOWN_STRING+"Owner."; } }
    public String GUID                   { get { if (m_pDocumentInfo != IntPtr.Zero) { StringBuilder s = new StringBuilder(255); AFDDocumentInfo.getGUID(m_pDocumentInfo, s, s.Capacity); return s.ToString(); } return ""; } }
    public AFDAnotoDocumentPtr Parent    { get { return m_pParent; } }
    /// <summary>
    /// Simply returns the document title.
    /// </summary>
    public String AFDName                { get { return this.title; } }
  }
}
