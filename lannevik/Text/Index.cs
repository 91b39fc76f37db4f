namespace lannevik.Text
{
    public static class Index
    {
        /// <summary>
        /// Searches for a character in the text.
        /// </summary>
        /// <param name="Text">Text</param>
        /// <param name="Find">Seek char</param>
        /// <param name="Start">Start of searchbehind</param>
        /// <param name="Multiple">number of the occurrence</param>
        /// <param name="FromLeft">search direction, true searches from the left</param>
        /// <returns>position in the string, -1 if not found</returns>
        public static int IndexN(this string Text, char Find, int Start, int Multiple, bool FromLeft)
        {
            int i;
            int found=0;
            if (FromLeft)
            {
                // Occurrence numbers start at 1; anything lower is read as the first match.
                if (Multiple < 1) { Multiple = 1;}
                for (i = Start; i < Text.Length; i++)
                {
                    if (Text[i] == Find)
                    {
                        found++;
                        if (found == Multiple) { return i; }
                    }
                }
                return -1;
            }
            if (Multiple < 1) { Multiple = 1; }
            // Start is counted from the right-hand end, so Start 0 begins at the last character.
            for (i = Text.Length -Start-1; i >= 0; i--)
            {
                if (Text[i] == Find)
                {
                    found++;
                    if (found == Multiple) { return i; }
                }
            }
            return -1;
        }

        /// <summary>
        /// Suche nach einem Zeichen im Text 
        /// </summary>
        /// <param name="Text">Suchzeichenfolge</param>
        /// <param name="Find">Gesuchtes Zeichen</param>
        /// <param name="Start">Start der Suche</param>
        /// <param name="Multiple">Fundnummer</param>
        /// <returns>Position im String</returns>
        public static int IndexN(this string Text, char Find, int Start, int Multiple)
        {
            int i;
            int found=0;

            if (Multiple < 1) { Multiple = 1; }
            for (i = Start; i < Text.Length; i++)
            {
                if (Text[i] == Find)
                {
                    found++;
                    if (found == Multiple) { return i; }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the position of the first character at or after Start that equals any entry of
        /// Find, or -1 if there is none.
        /// </summary>
        public static int IndexOne(this string Text, char[] Find,int Start )
        {
            for (int i = Start; i < Text.Length; i++)
            {
                char s = Text[i];
                for (int j = 0; j < Find.Length; j++) {
                    if (s == Find[j]) { return i; }
                }
            }
            return -1;
        }
    }
}
