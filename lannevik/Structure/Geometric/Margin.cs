/*
 * Four float edge distances; the parameterless constructor leaves them all at zero, and the other
 * takes them in top, left, right, bottom order.
 */
namespace lannevik.Structure.Geometric
{
  public class Margin
  {

    public float top;
    public float left;
    public float right;
    public float bottom;

    public Margin() { }

    public Margin(float Top, float Left, float Right, float Bottom)
    {
      top = Top;
      left = Left;
      right = Right;
      bottom = Bottom;

    }
  }
}
