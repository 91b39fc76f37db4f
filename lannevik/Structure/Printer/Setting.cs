/*
 * Plain data holder carrying a single printer name string.
 */
namespace lannevik.Structure.Printer
{
public class Setting
{
public string PrinterName;
}
}
