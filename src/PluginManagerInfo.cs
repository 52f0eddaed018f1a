/*
 * Version and application callback the manager passes to each plugin.
 */
namespace PluginLibrary
{
	public class PluginManagerInfo
	{
        public int version;
        public ApplicationCallbackDelegate ApplicationCallback;
        
	}
}
