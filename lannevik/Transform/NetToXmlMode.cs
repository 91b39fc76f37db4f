using System;

namespace lannevik.Transform
{
	/// <summary>
	/// How NetToXml_5_2 writes a tree.
	/// </summary>
	[Flags]
	public enum NetToXmlMode
	{
		Standard=0,
		/// <summary>"type" attributes hold assembly qualified names</summary>
		WriteQualifiedType=1,
		/// <summary>byte arrays are marked as chunked</summary>
		Chunking=2
	}
}
