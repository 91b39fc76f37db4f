/*
 * Links two IdentInfo descriptions as a left and a right entry, both held by reference.
 */
namespace lannevik.Structure
{

  public class IdentInfoPair
  {
    public IdentInfo LeftInfo;
    public IdentInfo RightInfo;

    public IdentInfoPair() { }

    public IdentInfoPair(IdentInfo LeftInfo, IdentInfo RightInfo)
    {
      this.LeftInfo = LeftInfo;
      this.RightInfo = RightInfo;
    }

  }
}
