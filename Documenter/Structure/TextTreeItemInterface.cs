/*
 * Requires one method that maps a parent node and a list of subitems to a list of content nodes.
 */
using System.Collections.Generic;
using lannevik.Edit;

namespace Documenter.Structure
{
    public interface TextTreeItemInterface
    {
        List<ContentNode> AsIntermediate(ContentNode ParentNode, List<TextTreeItem> SubItems);
    }
}
