/*
 * Converts degree angles to radians by multiplying by π/180, for int, float and double; 180
 * becomes π.
 */
using System;

namespace lannevik.Transform
{
  public static class TransformDegree
  {
    public static double DegreeToRadians(this int Angle)
    {
      return Angle * (Math.PI / 180.0);
    }
    public static double DegreeToRadians(this float Angle)
    {
      return Angle * (Math.PI / 180.0);
    }
    public static double DegreeToRadians(this double Angle)
    {
      return Angle * (Math.PI / 180.0);
    }
  }
}
