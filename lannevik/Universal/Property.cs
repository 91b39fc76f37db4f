/*
 * True when the runtime type of a non-null Item has a public property with that name.
 */
using System.Reflection;

namespace lannevik.Universal
{
    public static class Property
    {
        public static bool Exists(this object Item, string PropertyName)
            => Item.GetType().GetProperty(PropertyName) != null;
    }
}
