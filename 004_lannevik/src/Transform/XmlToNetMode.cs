using System;

namespace lannevik.Transform
{
	/// <summary>
	/// How XmlToNet_5_2 reads a tree. Standard takes the declared field types; XmlToNet_5_1 (files
	/// without a version) keeps its compatibility mode only in Standard and otherwise takes the stored types.
	/// </summary>
	[Flags]
	public enum XmlToNetMode
	{
		Standard=0,
		Normal=Standard,
		/// <summary>a node's "type" attribute decides the class that is made</summary>
		UseStoredType=1,
		IgnoreFormat=2,
		V402=4
	}
}
