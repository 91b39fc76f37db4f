/*
 * Declares a private enumeration of export targets nested inside Editor.
 */
namespace CSVEditor.Enumerations
{
    public class Editor
    {
        private enum ExportTargets
        {
            CSV,
            SQLite,
            XML
        }
    }
}
