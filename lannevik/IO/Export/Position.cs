namespace lannevik.IO.Export {
  /// <summary>
  /// Where a column's text sits in its cell.
  /// </summary>
  public enum Position {
    Left,
    Center,
    Right
  }
}
