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
		/// <summary>Documenter reads its projects (and V4.02 files) in these modes: items of a base-typed
		/// field (TextTreeItem.ItemData) come back as their stored classes.</summary>
		IgnoreFormat=2|UseStoredType,
		V402=4|UseStoredType
	}
}
