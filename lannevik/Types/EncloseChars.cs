namespace lannevik.Types
{
    public enum EncloseChars
    {        
        // Representation of enclosed Strings

        QuotationMark = '"',
        
        /// <summary>
        /// Values are char codes; cast to char to get the enclosing sign.
        /// </summary>
        QuoteSign = '\'',

        Ignore = '~',
    }

}
