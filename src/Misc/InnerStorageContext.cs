/*
 * Storage context that forwards Store and GetValue to its parent with "." and its name appended to
 * each key, so key "size" in a context named "grid" becomes "size.grid". Nested contexts append
 * further suffixes.
 */
namespace SOLVOFEN.NetExtension.Misc
{
    public class InnerStorageContext : IStorageContext
    {
        private readonly IStorageContext _parent;

        private readonly string _name;

        public InnerStorageContext(
            IStorageContext parent,
            string name)
        {
            _parent = parent;
            _name = name;
        }
        
        public void Store(string key, object value)
        {
            _parent.Store(key + "." + _name, value);
        }
        
        public bool GetValue<T>(string key, out T value)
        {
            return _parent.GetValue(key + "." + _name, out value);
        }
    }
}
