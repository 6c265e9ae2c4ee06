/*
 * Holds one filter criterion: a name, an optional array of candidate values, and the currently
 * chosen value, which no constructor sets.
 */
namespace GalraNo.ServiceManager.Console.Common
{
    public class SearchCriteria
    {
        public string Name;
        public string[] Values;
        public string SelectedValue;
        public SearchCriteria() { } 
        public SearchCriteria( string name ) : this( name, null ) { }
        public SearchCriteria( string name, string[] values )
        {
            Name = name;
            Values = values;
        }
    }
}
