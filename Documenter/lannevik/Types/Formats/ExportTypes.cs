/*
 * Lists five export formats, with default values counting up from zero.
 */
namespace lannevik.Types.Formats
{
    public enum ExportTypes
    {
        HTML,
        Dynamic,
        CHM,
        ePub,
        TeX
    }
}
