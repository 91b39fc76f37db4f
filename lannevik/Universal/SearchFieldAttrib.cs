/*
 * Attribute for fields only, applied as [SearchFieldAttrib(true)], carrying one boolean flag that
 * the constructor sets and Value reads or changes.
 */
namespace lannevik.Universal
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SearchFieldAttrib : System.Attribute
    {
        protected bool is_search_field;
        public SearchFieldAttrib(bool IsSearchField)
        {
            this.is_search_field = IsSearchField;
        }

        public bool Value
        {
            get { return this.is_search_field; }
            set { this.is_search_field = value; }
        }
    }
}
