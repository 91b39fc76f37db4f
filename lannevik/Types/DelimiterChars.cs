namespace lannevik.Types
{

    // See https://msdn.microsoft.com/en-us/library/82wyteax(v=vs.110).aspx for a reference

    // See https://en.wikipedia.org/wiki/List_of_Unicode_characters#Basic_Latin for a list of basic latin chars (by their UNICODE number)

    public enum DelimiterChars
    {
        // Only use widechars!
        Space = (int)' ',
    }
}
