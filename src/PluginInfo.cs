/*
 * Holds the version a plugin reports back from Plugin_Create.
 */
namespace PluginLibrary
{
	public class PluginInfo
	{        
	  public int version;
	}
}
