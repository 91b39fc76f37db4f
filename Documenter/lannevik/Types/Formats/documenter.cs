/*
 * Converts document text and content-node trees into link tables, file names and formatting for
 * export. Before export, PrepareRootDocument clears the shared link table and walks the nodes
 * through CollectLinkTargets, which gives each titled part, chapter, subchapter, paragraph, image
 * or table a LinkInfo under its topic id. PrepareLinksInText later reads that table to turn marked
 * keys in text into filled link templates for the chosen export type. GetFilename and
 * ValidHtmlFilename derive output names from topic ids, and ExportFormat derives bold and headline
 * fonts from a base font.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using global::System.Drawing;

using System.Runtime.Versioning;

using global::lannevik.Edit;
using global::lannevik.Edit.Structure;
using global::lannevik.IO;

using lannevik.Dialog;
using global::lannevik;

using Documenter.Structure;

internal static class Classes
{
    /// <summary>
    /// Maps every character below '0' or above 'z', and each of the listed symbols, to '_'.
    /// Characters between '0' and 'z' that are not listed, such as ';' or '@', pass through.
    /// Example: "a-b c" becomes "a_b_c".
    /// </summary>
    public static string ToUnderscore(this string Text)
    {
        var sb = new System.Text.StringBuilder();
        char c;
        foreach(char x in Text)
        {
            c = x;
            if ((int)c < (int)'0' || (int)c > 'z') c = '_';
            // Tests the input character x, which equals c at this point, so both checks look at
            // the original character.
            if ("?\\=:*#/-+".IndexOf(x) != -1) c = '_';
            sb.Append(c);
        }
        return sb.ToString();
    }
}

public class ExportFormat
{
    public StringAlignment TextAlignment;
    public Font Font;
    public String CssFont;

    public ExportFormat()
    {
        Font = new Font("Arial", 11.0f);
        TextAlignment = StringAlignment.Near;
    }

    public ExportFormat(string FamilyName, float Size)
    {
        Font = new Font(FamilyName, Size);
        TextAlignment = StringAlignment.Near;
    }

    /// <summary>
    /// Copies only the font family and size into a bold font; alignment comes from the default
    /// constructor and CssFont is left unset.
    /// </summary>
    public ExportFormat Emphase()
    {
        var NewExportFormat = new ExportFormat
        {
                Font = new Font(Font.FontFamily, Font.Size, FontStyle.Bold)
        };
        return NewExportFormat;
    }
        
    /// <summary>
    /// Scales the size by 1 + (4 - Level) / 8, so level 0 gives 1.5, level 1 gives 1.375 and level
    /// 4 gives 1.0. An 11 pt base at level 0 yields 16.5 pt. Levels above 4 keep the base size, and
    /// negative levels grow past 1.5.
    /// </summary>
    public ExportFormat Headline(int Level)
    {
        var Fact = 1.0f + (4 - Level)/8.0f;
        var Size = Font.Size * Fact;
        if (Level> 4)
        {
            Size = Font.Size;
        }
        var NewExportFormat = new ExportFormat
        {
                Font = new Font(Font.FontFamily, Size, FontStyle.Bold)
        };
        return NewExportFormat;
    }
        
    /// <summary>
    /// Joins entries 0 through Level with dots, so Level 2 with [3, 1, 4, 9] gives "3.1.4". The
    /// list must hold at least Level + 1 entries.
    /// </summary>
    public static string HeaderNumbers(int Level, List<int> HeadNumberList)
    {
        var sb = new System.Text.StringBuilder();
        int n;
        for (n = 0; n <= Level; n++)
        {
            sb.Append(HeadNumberList[n]);
            sb.Append(".");
        }

        // Drops the trailing dot left by the loop.
        return sb.ToString(0, sb.Length - 1);
    }

}

namespace lannevik.Types.Formats
{
    public class Prepare
    {
        /// <summary>
        /// Registers a link for this node and all its descendants, depth first.
        /// </summary>
        internal static void CollectLinkTargets(DocumentInfo DocumentInfo, ContentNode Node)
        {
            // Draws new topic ids until "L" plus the id is no longer a key, so this node does not
            // reuse an existing entry.
            while (DocumentInfo.links.ContainsKey("L" + Node.TopicId))
            {
                Node.TopicId = ContentUID.CreateTopicId();
            }

            // Untitled nodes get no link, and content types not listed in the switch are skipped,
            // but their children are still visited.
            if (TextExtensions.IsNotEmpty(Node.Title))
            {
                LinkInfo Link;

                switch (Node.ContentType)
                {
                    case ContentType.Part:
                    case ContentType.Chapter:
                    case ContentType.Subchapter:
                    {
                        Link = new LinkInfo(Node, LinkTypes.article);
                        DocumentInfo.links.Add(Link.id, Link);
                        break;
                    }
                    case ContentType.Paragraph:
                    {
                        Link = new LinkInfo(Node, LinkTypes.paragraph);
                        DocumentInfo.links.Add(Link.id, Link);
                        break;
                    }
                    case ContentType.Image:
                    {
                        Link = new LinkInfo(Node, LinkTypes.figure);
                        DocumentInfo.links.Add(Link.id, Link);
                        break;
                    }
                    case ContentType.Table:
                    {
                        Link = new LinkInfo(Node, LinkTypes.table);
                        DocumentInfo.links.Add(Link.id, Link);
                        break;
                    }
                }
            }

            foreach(ContentNode x in Node.SubContentNodes)
            {
                CollectLinkTargets(DocumentInfo, x);
            }
        }

        /// <summary>
        /// Must run before PrepareLinksInText, because it rebuilds the link table that text links
        /// are resolved against. Non-chapter paragraphs are registered first and attached under the
        /// new root node. Chapters are registered and logged afterwards but are not added to the
        /// root node's children. The returned root ChapterInfo starts at level 0, and the static
        /// ChapterInfo.Path is set from the content path.
        /// </summary>
        public static  (ContentNode Document_Node, ChapterInfo Document_Info) PrepareRootDocument(PathFile ContentPath, List<ContentNode> Paragraphs, DocumentInfo DocumentInfo, Logging Log)
        {
            DocumentInfo.links.Clear();

            var Document_Node = new ContentNode(null, ContentType.RootDocument);
            var Document_Info = new ChapterInfo(ChapterTypes.RootChapter, null, 0);
            ChapterInfo.Path = ContentPath.DrivePath;

            //add chapter 0 content
            foreach(var x in Paragraphs)
            if (x.ContentType != ContentType.Chapter)
            {
                x.Parent = Document_Node;
                Document_Node.SubContentNodes.Add(x);
                // Sets the parent before collecting, so later root lookups in GetFilename stop at
                // this new root node.
                CollectLinkTargets(DocumentInfo, x);
            }
                
            //add document children
            foreach (var x in Paragraphs)
            if (x.ContentType == ContentType.Chapter)
            {
                // Every chapter holds its title as the first snippet.
                Log.Log("Chapter", x.Snippets[0].Value);
                CollectLinkTargets(DocumentInfo, x);
            }

            return (Document_Node, Document_Info);
        }

        /// <summary>
        /// Lower-cases the name and rewrites umlauts and ß. ToUnderscore then turns any remaining
        /// characters outside its range into '_', and all underscores are removed. Example:
        /// "Kapitel-1" becomes "kapitel_1" and then "kapitel1".
        /// </summary>
        public static string ValidHtmlFilename(string Filename)
        {
            Text Text;
            Text = Filename.ToLower();
            Text.Replace("ä", "ae");
            Text.Replace("Ä", "Ae");
            Text.Replace("ü", "ue");
            Text.Replace("Ü", "Ue");
            Text.Replace("ö", "oe");
            Text.Replace("Ö", "Oe");
            Text.Replace("ß", "ss");
                
            return ((Text)((string)Text).ToUnderscore()).Replace("_", "");
        }

        internal static void FixTopicIds(ContentNode Node)
        {
        }

        /// <summary>
        /// Fills the %ID% placeholder with the paragraph's link id, which also gives the paragraph
        /// a topic id if it has none.
        /// </summary>
        internal static string PrepareId(string Source, ContentNode Paragraph, string Filename, DocumentInfo DocumentInfo, LinkTypes IndexName)
        {
            var ID = GetLinkId(Paragraph);
            Source = Source.Replace("%ID%", ID);
            return Source;
        }
            
        /// <summary>
        /// Builds the key used in DocumentInfo.links, for example "ab12" becomes "LAB12".
        /// </summary>
        internal static Text GetLinkId(Text Key)
        {
            return new Text("L", Key).ToUpper();
        }
            
        internal static string GetLinkId(ContentNode Paragraph)
        {
            if (TextExtensions.IsEmpty(Paragraph.TopicId))
            {
                Paragraph.TopicId = ContentUID.CreateTopicId();
            }

            return GetLinkId(Paragraph.TopicId);
        }

        /// <summary>
        /// Gives the paragraph and its topmost ancestor topic ids if they are missing, then returns
        /// both ids cleaned as file names, root first. Nodes attached under PrepareRootDocument's
        /// root resolve to that root node.
        /// </summary>
        internal static (Text, Text) GetFilename(ContentNode Paragraph)
        {
            if (TextExtensions.IsEmpty(Paragraph.TopicId))
            {
                Paragraph.TopicId = ContentUID.CreateTopicId();
            }

            var RootChapter = Paragraph;
            while (RootChapter.Parent != null)
            {
                RootChapter = RootChapter.Parent;
            }

            if (TextExtensions.IsEmpty(RootChapter.TopicId))
            {
                RootChapter.TopicId = ContentUID.CreateTopicId();
            }

            var RootFilename = ValidHtmlFilename(RootChapter.TopicId);
            var PFilename = ValidHtmlFilename(Paragraph.TopicId);

            return (RootFilename, PFilename);
        }


        /// <summary>
        /// Scans the text for LeftMarker/RightMarker pairs. The key between them is turned into a
        /// link id and replaced by the export type's opening sequence with %ID%, %TITLE% and
        /// %INDEXNAME% filled in. For example, "A" + LeftMarker + "x1" + RightMarker + "B" becomes
        /// "A", then the template for "LX1", then "B". Keys missing from the link table are removed
        /// together with their markers.
        /// </summary>
        internal static Text PrepareLinksInText(Text Text, DocumentInfo DocumentInfo, ExportTypes ExportType)
        {
            Text rest;
            int i;
            LinkInfo linkinfo;
            string lnk, id;

            var result = new Text();

            rest = Text;
            i = rest.IndexOf(Documenter.Structure.Vars.options.LinkMarker.LeftMarker);
            while (i != -1)
            {
                result.Append(rest.Lefttext(i));
                rest = rest.Subtext(i + Documenter.Structure.Vars.options.LinkMarker.LeftMarker.Length);
                i = rest.IndexOf(Documenter.Structure.Vars.options.LinkMarker.RightMarker);
                // An unmatched left marker ends the scan, and the text after it is appended as
                // plain text.
                if (i == -1)
                {
                    break;
                }

                var key = rest.Lefttext(i).ToString();
                rest = rest.Subtext(i + Documenter.Structure.Vars.options.LinkMarker.RightMarker.Length);
                id = GetLinkId(key);

                if (DocumentInfo.links.ContainsKey(id))
                {
                    linkinfo = DocumentInfo.links[id];

                    lnk = "";
                    Text open = "";
                    switch (ExportType)
                    {
                        // Paragraph links point to their own page and all other link types to the
                        // root page, behind the configured link prefix. CHM does the same without
                        // a prefix.
                        case ExportTypes.Dynamic:
                        {
                            if (linkinfo.linktype == LinkTypes.paragraph)
                            {
                                lnk = linkinfo.original_filename + ".html";
                            }
                            else
                            {
                                lnk = linkinfo.root_filename + ".html";
                            }
                            lnk = Documenter.Structure.Vars.settings.DynamicSettings.LinkPrefix + lnk;
                            open = DocumentInfo.Sequences["LinkOpen"].Replace("%HREF%", lnk);
                            break;
                        }
                        case ExportTypes.CHM:
                        {
                            if (linkinfo.linktype == LinkTypes.paragraph)
                            {
                                lnk = linkinfo.original_filename + ".html";
                            }
                            else
                            {
                                lnk = linkinfo.root_filename + ".html";
                            }

                            open = DocumentInfo.Sequences["LinkOpen"].Replace("%HREF%", lnk);
                            break;
                        }
                        // HTML always links to the target's own page.
                        case ExportTypes.HTML:
                        {
                            lnk = linkinfo.original_filename + ".html";
                            open = DocumentInfo.Sequences["LinkOpen"].Replace("%HREF%", lnk);
                            break;
                        }
                        // ePub always links to the root chapter's page, written as a relative
                        // path.
                        case ExportTypes.ePub:
                        {
                            lnk = linkinfo.root_filename + ".html";
                            lnk = "./" + lnk;
                            open = DocumentInfo.Sequences["LinkOpen"].Replace("%HREF%", lnk);
                            break;
                        }
                        // In TeX output the file name stays empty, so the templates rely on %ID%
                        // and the link type. Figures and tables use the referer template with its
                        // type name.
                        case ExportTypes.TeX:
                        {
                            switch (linkinfo.linktype)
                            {
                                case LinkTypes.article:
                                {
                                    open = DocumentInfo.Sequences["LinkArticle"].Replace("%HREF%", lnk);
                                    break;
                                }
                                case LinkTypes.figure:
                                case LinkTypes.table:
                                {
                                    open = DocumentInfo.Sequences["LinkReferer"].Replace("%HREF%", open);
                                    open = open.Replace("%LINKTYPE%", linkinfo.linktype.ToString());
                                    break;
                                }
                                default:
                                {
                                    open = DocumentInfo.Sequences["LinkOpen"].Replace("%HREF%", lnk);
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    // Runs after the switch, so these placeholders are filled for every export
                    // type. Types outside the switch keep an empty opening and add nothing.
                    open = open.Replace("%ID%", id);
                    open = open.Replace("%TITLE%", linkinfo.title);
                    open = open.Replace("%INDEXNAME%", linkinfo.linktype.ToString());

                    result.Append(open);
                }

                i = rest.IndexOf(Documenter.Structure.Vars.options.LinkMarker.LeftMarker);
            }

            result.Append(rest);
            return result.Clone();
        }


    }
}
