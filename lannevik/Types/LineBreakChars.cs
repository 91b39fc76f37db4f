namespace lannevik.Types
{
    /// <summary>
    /// Values are code points; a Windows line end is Return followed by NewLine, 13 then 10.
    /// </summary>
    public enum LineBreakChars
    {
        // Only use widechars!

        // https://en.wikipedia.org/wiki/Carriage_return

        // 0x0D / 13 is named 'Carriage Return' by UNICODE
        // \r
        Return = 13,


        // 0x0A / 10 is named 'New line' 'Line feed' or 'Linefeed' by UNICODE. Linux, Unix, Mac
        // \n
        NewLine = 10    

        /*
         * Analyze electronic media            
        Bin 0x0D - 0x0A
        Hex 0D - 0A
        XML 13 & 10
        HTML 13 & 10
        MIME quoted-printable (5) [CR-LF] [CR-LF]
        MIME base64 [CR-LF] [CR-LF]
        */
    }
}
