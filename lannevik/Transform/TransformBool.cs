/*
 * Extension turning true into 1 and false into 0.
 */
using System;

namespace lannevik.Transform
{
    public static class TransformBool
    {
        public static int BoolToInt(this bool Value)
        {
            return Convert.ToInt32(Value);
        }
    }
}
