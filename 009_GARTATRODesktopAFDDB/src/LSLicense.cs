/*
 * Exposes a native license and a license specification created from it as read-only properties.
 * Some fields come from the license handle and others from the specification handle. The
 * constructor makes sure both handles are nonzero, so the getters do no zero checks of their own.
 */
using System;
using System.Text;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
  public class LSLicense
  {
    private AFDLicensePtr m_pAFDLicense = (AFDLicensePtr)IntPtr.Zero;
    /// <summary>
    /// Created in the constructor from the license. Type name, page size, permissions, owner, name,
    /// info and expire date are all read from this handle.
    /// </summary>
    private AFDLicenseSpecPtr m_pLicenseSpec = (AFDLicenseSpecPtr)IntPtr.Zero;

    /// <summary>
    /// Throws if the license handle is zero, or if a specification cannot be created from it.
    /// </summary>
    public LSLicense(AFDLicensePtr afdLicense)
    {
      if (afdLicense == IntPtr.Zero) { throw new ArgumentNullException("Invalid AFDLicense pointer specified."); }
      m_pAFDLicense = afdLicense;
      m_pLicenseSpec = AFDLicense.CreateLicenseSpec(m_pAFDLicense);
      if (m_pLicenseSpec == IntPtr.Zero) { throw new Exception("Unable to get specification for license."); }
    }

    /// <summary>
    /// The string getters read into a 255-character buffer whose capacity is passed as the limit.
    /// </summary>
    public String version               { get { StringBuilder s = new StringBuilder(255); AFDLicense.getVersion(m_pAFDLicense, s, s.Capacity); return s.ToString(); } }
    public String uniqueID              { get { StringBuilder s = new StringBuilder(255); AFDLicense.getUniqueId(m_pAFDLicense, s, s.Capacity); return s.ToString(); } }
    public String typeName              { get { StringBuilder s = new StringBuilder(255); AFDLicense.getTypeName(m_pLicenseSpec, s, s.Capacity); return s.ToString(); } }
    public String patternCategoryName   { get { StringBuilder s = new StringBuilder(255); AFDLicense.getPatternCategoryName(m_pLicenseSpec, s, s.Capacity); return s.ToString(); } }
    public int userID                   { get { return AFDLicense.getUserId(m_pAFDLicense);  } }
    public int subLicenseLevel          { get { return AFDLicense.getSubLicenseLevel(m_pAFDLicense); } }
    public int pageWidth                { get { return AFDLicense.getPageWidth(m_pLicenseSpec); } }
    public int pageHeight               { get { return AFDLicense.getPageHeight(m_pLicenseSpec); } }
    public int totalNumberOfPagesLeft   { get { return AFDLicense.getTotalNbrOfPagesLeft(m_pAFDLicense); } }
    public int pagesPerBook             { get { return AFDLicense.getPagesPerBook(m_pAFDLicense); } }
    public int numberOfPermissions      { get { return AFDLicense.getNbrOfPermissions(m_pLicenseSpec); } }
    public int numberOfPageAddressRanges { get { return AFDLicense.getNbrOfPARanges(m_pAFDLicense); } }
    public int numberOfAllocatedPages   { get { return AFDLicense.getNbrOfAllocatedPages(m_pLicenseSpec); } }
    public String owner                 { get { StringBuilder s = new StringBuilder(255); AFDLicense.getOwner(m_pLicenseSpec, s, s.Capacity); return s.ToString(); } }
    public String name                  { get { StringBuilder s = new StringBuilder(255); AFDLicense.getName(m_pLicenseSpec, s, s.Capacity); return s.ToString(); } }
    public String info                  { get { StringBuilder s = new StringBuilder(255); AFDLicense.getInfo(m_pLicenseSpec, s, s.Capacity); return s.ToString(); } }
    /// <summary>
    /// The packed integer holds the year in its upper 16 bits, the month in bits 8 to 15 and the
    /// day in the low 8 bits; for example 0x07E30A05 decodes to year 2019, month 10, day 5.
    /// DateTime throws ArgumentOutOfRangeException if the decoded parts are not a valid date, such
    /// as from a packed value of 0.
    /// </summary>
    public DateTime creationDate        { get { int tmpDate = AFDLicense.getCreationDate(m_pAFDLicense); int year = (int)(tmpDate & 0xFFFF0000) >> 16; int month = (tmpDate & 0x0000FF00) >> 8; int day = (tmpDate & 0x000000FF); return new DateTime(year, month, day); } }
    public UInt64 documentGUID          { get { return AFDLicense.getAFDGUID(m_pAFDLicense);   } }
    /// <summary>
    /// Uses the same packing as creationDate, but reads from the specification handle.
    /// </summary>
    public DateTime expireDate          { get { int tmpDate = AFDLicense.getExpireDate(m_pLicenseSpec); int year = (int)(tmpDate & 0xFFFF0000) >> 16; int month = (tmpDate & 0x0000FF00) >> 8; int day = (tmpDate & 0x000000FF); return new DateTime(year, month, day); } }
  }
}
