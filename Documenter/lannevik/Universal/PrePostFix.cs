/*
 * Holds three choices; None is zero, the default value of an unset field.
 */
namespace lannevik.Universal
{
    public enum PrePostFix
    {
        None,
        Prefix,
        Postfix
    }
}
