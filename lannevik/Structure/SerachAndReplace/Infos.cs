namespace lannevik.Structure.SerachAndReplace
{
/// <summary>
/// Holds one search-and-replace request together with its outcome.
/// </summary>
public class Infos
{
///<summary>What has to be searched and replaced</summary>        
public string search_for;
///<summary>Replacement</summary>        
public string replace_with;
///<summary>Search for what?</summary>        
public Modes Mode;
///<summary>Search from where?</summary>        
public StartPoints start_at;
///<summary>case sensitive?</summary>        
public bool case_sensitive;
///<summary>Searchtype</summary>        
public bool regular_expression;
/// <summary>
/// Whether this is the first search of a sequence.
/// </summary>
public bool first_call;
/// <summary>
/// Whether the last search found a match.
/// </summary>
public bool successfull;
}
}
