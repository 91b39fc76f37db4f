using System.Collections.Generic;

namespace lannevik.Actuator
{
	/// <summary>
	/// An object a TreeViewer shows as a node: its children are Items, and ToHook gives the hook
	/// (text, image, the object itself) the node carries in its Tag.
	/// </summary>
	public interface lannevikTreeViewItemInterface<T>
	{
		List<T> Items { get; set; }

		lannevikTreeViewHook<T> ToHook();
	}
}
