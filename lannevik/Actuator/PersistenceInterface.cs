using lannevik.Xml;

namespace lannevik.Actuator
{
	/// <summary>
	/// A control whose layout (e.g. column widths) is saved with its form and restored later.
	/// </summary>
	public interface PersistenceInterface
	{
		XmlNode PersistenceData { get; set; }
	}
}
