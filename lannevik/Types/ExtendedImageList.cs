using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Types
{
  // Extionesions of the .Net ImageList ( mostly generic list functions )
  // the idea is to shorten code ( i.e remove the .Images ) and make integerBased functions
  public class ExtendedImageList
  {
    private ImageList scheiss_ms_kacke = new ImageList();

    /// <summary>
    /// The given list replaces the one from the field initialiser; adds go into the caller's list.
    /// </summary>
    public ExtendedImageList(ImageList CapsuledImageList)
    {
      scheiss_ms_kacke = CapsuledImageList;
    }

    public void Add(string Name, Image Image)
    {
      // Name becomes the image key, which Contains then looks up.
      scheiss_ms_kacke.Images.Add(Name, Image);
    }

    public bool Contains(string Name)
    {
      return scheiss_ms_kacke.Images.ContainsKey(Name);
    }
  }
}
