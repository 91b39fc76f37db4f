namespace lannevik.Edit
{
    /// <summary>
    /// The kind of a ContentNode. The producers and the sequencers spell the same kind in several
    /// ways (Header, Chapter, chapter); those names are aliases of one value.
    /// </summary>
    public enum ContentType
    {
        Paragraph = 0, paragraph = Paragraph,
        Chapter, Header = Chapter, chapter = Chapter,
        Subchapter, SubHeader = Subchapter, Custom = Subchapter, section = Subchapter,
        Code, preformatted = Code,
        Figure, Image = Figure, figure = Figure,
        Table, table = Table, TABLE = Table,
        Row, tablerow = Row, TABLEROW = Row,
        Cell, tablecell = Cell, TABLECELL = Cell,
        ListItem, listitem = ListItem, LISTITEM = ListItem,
        UnsortedList,
        CONTAINER,
        task,
        note,
        tablelabel,
        Part,
        Document,
        RootDocument, DocumentRoot = RootDocument
    }
}
