/*
 * Modes as bit values 1, 2 and 4; the four later names alias 2 or 4 and compare equal to them.
 */
namespace lannevik.Types
{
    public enum InitDefaultMode
    {
        ValueTypesOnly = 0x01,
        CreateMissingReferenceTypes = 0x02,
        ForcedOverwriteExisting = 0x04,
        SetPublics = CreateMissingReferenceTypes,
        SetAll = CreateMissingReferenceTypes,
        OverwriteIfValueIsNull = CreateMissingReferenceTypes,
        Overwrite_prefilled = ForcedOverwriteExisting
    }
}
