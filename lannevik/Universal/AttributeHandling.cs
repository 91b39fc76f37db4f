/*
 * Declares a public class with no members and no state.
 */
namespace lannevik.Universal
{
    public class AttributeHandling
    {

    }
}
