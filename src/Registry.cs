/*
 * Plain record of a plugin name with one key and value.
 */
namespace PluginLibrary
{
    public class Registry
    {
        public string PluginName;
        public string Key;
        public string Value;

    }
}
