namespace lannevik.Edit
{
    /// <summary>
    /// The kind of a Snippet; the spellings the parsers and sequencers use are aliases of one value.
    /// </summary>
    public enum SnippetTypes
    {
        Text = 0, text = Text, TEXT = Text,
        Break, NEWLINE = Break,
        Image, IMAGE = Image, EmbeddedImage = Image,
        Code,
        EmbeddedControl,
        HYPERLINK
    }
}
