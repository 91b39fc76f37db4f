/*
 * Upgrades documents stored in older XML layouts to the current V3 document model. ConvertOld
 * reads a version 1 document in its constructor and rebuilds its tree recursively, turning each
 * TreeItem into a TextTreeItem whose node data class follows the old item type. Convert_V3 reads a
 * V3 document with the V402 mapping mode and repairs it in place, moving the plain Text of article
 * and code nodes into their RichText. In both classes the XML is parsed once in the constructor,
 * so the conversion methods work only on the already loaded object.
 */
using Documenter.Structure.V1;
using lannevik.Xml;
using lannevik.Generic.Structure;
using lannevik.Transform;
using lannevik.Types;
using System;
using System.Collections.Generic;
using Documenter.Structure;
using V3 = Documenter.Structure.V3;

namespace Documenter.OldVersions
{
    class ConvertOld
    {
        private XmlNode node;
        private Document document_v1;

        public ConvertOld(XmlNode Node)
        {
            node = Node;
            document_v1 = XmlToNet_5_2.Get<Document>(node, null, XmlToNetMode.Normal);
        }

        public V3.Document Convert_V1_V2()
        {
            V3.Document r = new V3.Document();

            // Document-level public values are copied first; Root is assigned afterwards, so the
            // converted tree is what remains in r.Root.
            Fields.CopyPublicValues(document_v1, r);
            r.Root = Convert_V1_V2(document_v1.Root);
            return r;
        }

        private TextTreeItem Convert_V1_V2(TreeItem TreeItem)
        {
            TextTreeItem r;

            // Chapter, Figure and Table are mapped explicitly; every other type, articles
            // included, becomes an ArticleNodeData whose RichText is the old article text.
            switch (TreeItem.TreeItemType)
            {
                case TreeItemTypes.Chapter:
                    r = new TextTreeItem();
                    r.ItemData = new ChapterNodeData();
                    break;
                case TreeItemTypes.Figure:
                    r = new TextTreeItem();
                    r.ItemData = new FigureNodeData();
                    // Figure and table payloads are copied field by field from the V1 data into
                    // the new node data.
                    Fields.CopyPublicValues(TreeItem.FigureData, r.ItemData);
                    break;
                case TreeItemTypes.Table:
                    r = new TextTreeItem();
                    r.ItemData = new TableNodeData();
                    Fields.CopyPublicValues(TreeItem.TableData, r.ItemData);
                    break;
                default:
                    r = new TextTreeItem();
                    r.ItemData = new ArticleNodeData();
                    (r.ItemData as ArticleNodeData).RichText = TreeItem.ArticleData.Text;
                    break;
            }
            r.ItemData.TopicId = TreeItem.TopicId;
            r.ItemData.Title = TreeItem.Title;
            // Children are converted depth first in their original order, and SubItems is created
            // when the first child arrives if it is still null.
            foreach (TreeItem X in TreeItem.SubItems)
            {
                if (r.SubItems == null)
                {
                    r.SubItems = new List<TextTreeItem>();
                }
                r.SubItems.Add(Convert_V1_V2(X));
            }
            return r;
        }
    }
    class Convert_V3
    {
        private XmlNode node;
        private V3.Document document_v3;

        public Convert_V3(XmlNode Node)
        {
            node = Node;
            document_v3 = XmlToNet_5_2.Get<V3.Document>(node, null, XmlToNetMode.V402);
        }

        public V3.Document Fix()
        {
            V3.Document r = new V3.Document();

            Fields.CopyPublicValues(document_v3, r);
            r.Root = Convert(document_v3.Root);
            return r;
        }

        /// <summary>
        /// Works in place and returns the same item, so the caller's tree is modified rather than
        /// copied.
        /// </summary>
        private TextTreeItem Convert(TextTreeItem Item)
        {
            switch (Item.ItemData.TextNodeType)
            {
                case TextNodeTypes.Article:
                    try
                    {
                        // When the data object is of another class, as yields null and the node is
                        // left unchanged; any exception from the setter is swallowed in the same
                        // way.
                        ArticleNodeData D = Item.ItemData as ArticleNodeData;

                        if (D != null)
                        {
                            D.RichText = D.Text;
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        break;
                    }
                case TextNodeTypes.Code:
                    try
                    {
                        CodeNodeData D = Item.ItemData as CodeNodeData;

                        if (D != null)
                        {
                            // For code nodes the RichText setter also stores UTF-8 bytes in Data
                            // and clears Text, and a null Text becomes the empty RTF template.
                            D.RichText = D.Text;
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        break;
                    }
            }
            foreach (TextTreeItem I in Item.SubItems)
            {
                // Each child gets an empty list before recursing, because the recursive call
                // enumerates that child's SubItems.
                if (I.SubItems == null)
                {
                    I.SubItems = new List<TextTreeItem>();
                }
                Convert(I);
            }
            return Item;
        }
    }
}
