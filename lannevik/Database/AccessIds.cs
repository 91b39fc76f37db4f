namespace lannevik.Database
{
  /// <summary>
  /// Kind of access an AccessIndicator records.
  /// </summary>
  public enum AccessIds
  {
    None,
    Read,
    Write
  }
}
