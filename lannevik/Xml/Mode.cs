namespace lannevik.Xml
{
	/// <summary>
	/// Flag values intended to be combined bitwise.
	/// </summary>
	public enum XmlComposerMode
	{
		Streamed = 0x08,
		Tabbing = 0x01,
		ChunckingAllowed = 0x02
	}

	public enum XmlParserMode
	{
		MSCompatibility = 0x00,
		CompatibilityMode = 0x0D,
		TrimmLines = 0x04,
		Tabbing = 0x01,
		ChunckingAllowed = 0x02,
		/// <summary>
		/// Default has the same value as Tabbing.
		/// </summary>
		Default = 0x01,
		ChunckingForced = 0x08,
		PresetModes = ChunckingForced,
		Natural = Default,
		OnlyCostumConverters = Default,
		Content = Default,
		FullXml = Default,
		Saver = Default,
		/// <summary>
		/// A leading declaration or doctype (&lt;?...?&gt;, &lt;!...&gt;) is skipped.
		/// </summary>
		IgnoreDocty = 0x10,
	}
}
