/*
 * Base for data entries: an Id, a multiline Name, and Copy, which returns a shallow memberwise
 * clone.
 */
namespace DataProvider.Entries
{
    public abstract class BaseEntry
    {
        public int Id;
        
        [UnityEngine.Multiline]
        public string Name;

        public BaseEntry Copy()
        {
            return (BaseEntry) MemberwiseClone();
        }
    }
}
