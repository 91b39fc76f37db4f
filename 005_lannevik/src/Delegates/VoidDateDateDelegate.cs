namespace lannevik.Delegates
{
    /// <summary>
    /// Callback that takes two Date values, such as a range.
    /// </summary>
    public delegate void VoidDateDateDelegate(lannevik.Basic.Date Value1, lannevik.Basic.Date Value2);
}
