/*
 * Declares the structure enumerations: HTML layouts, output formats, link targets, text-node and
 * tree-item kinds, menu counter references, source file kinds and chapter levels.
 */
namespace Documenter.Structure
{
    public enum HtmlVariation
    {
        OnePerChapter,
        SinglePage,
        Compact,
        CompactNoMenu
    }

    /// <summary>
    /// Each value is a distinct power of two, so several formats fit in one int as separate bits;
    /// HTML and TEX together give 5.
    /// </summary>
    public enum OutputTypes : int
    {
        HTML = 1,
        CHM = 2,
        TEX = 4,
        RTF = 8,
        TEX2PDF = 16,
        DYNAMIC = 32,
        EPUB = 64
    }

    public enum LinkTypes
    {
        label,
        article,
        paragraph,
        table,
        figure
    }

    public enum TextNodeTypes
    {
        Chapter,
        Article,
        Table,
        Figure,
        Code,
        Null
    }

    public enum ChapterItemCounterReferences
    {
        MainMenu,
        SelfMenu
    }

    internal enum FileTypes
    {
        DCM,
        XML
    }

    public enum TreeItemTypes
    {
        Chapter,
        Article,
        Table,
        Figure,
        Null
    }

    public enum ChapterTypes
    {
        SubChapter,
        MainChapter,
        RootChapter
    }
}
