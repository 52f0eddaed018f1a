/*
 * Keeps a list of named plugins and drives their life cycle by name. Registering calls
 * Plugin_Create with the shared manager info and keeps only plugins that return 0. Start and Stop
 * forward to the first entry whose name matches. Unregister stops, destroys and cleans up every
 * match and then removes them, while Dispose destroys and cleans up all remaining entries and
 * drops the list.
 */
using System;
using System.Collections.Generic;

namespace PluginLibrary
{
	public class PluginManager : IDisposable
	{
		/// <summary>
		/// One entry per accepted registration, pairing the caller's name with the plugin object
		/// and the info it returned.
		/// </summary>
		protected class PluginInstance
		{
			public string name; 
			public Plugin assembly; 
			public PluginInfo plugin_info; 
		};

		protected PluginManagerInfo ManagerInfo;
		protected List<PluginInstance> plugin_list;

		//---------------------------------------
		// constructor
		//---------------------------------------
		public PluginManager( PluginManagerInfo ManagerInfo)
		{
            plugin_list = new List<PluginInstance>();
			this.ManagerInfo = ManagerInfo;		
		}
		//---------------------------------------
		// dispose
		//---------------------------------------
		protected virtual void Dispose(Boolean disposing)
		{
			// A second Dispose finds the list already dropped and does nothing.
			if (disposing && plugin_list != null)
			{
				//--------------------------------
				// remove all plugin instances
				//--------------------------------
				foreach (PluginInstance item in plugin_list)
				{
					// Same Destroy-then-Cleanup order that unregistering uses.
					item.assembly.Plugin_Destroy();
					item.assembly.Plugin_Cleanup();
				}
				plugin_list = null;	
		
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		//---------------------------------------
		// PluginManager_RegisterPlugin
		//---------------------------------------
		public int PluginManager_RegisterPlugin(string name, Plugin plugin)
		{
			PluginInfo info;
			// The plugin's result goes back to the caller unchanged, for example -1 from the base
			// class when the manager version is below 100.
			int result = plugin.Plugin_Create(name, ManagerInfo, out info);
			// A plugin refused by Plugin_Create is not kept.
			if (result == 0)
			{
				PluginInstance item = new PluginInstance();
				item.name = name;
				item.assembly = plugin;
				item.plugin_info = info;
				plugin_list.Add(item);
			}
			return result;
		}
		//---------------------------------------
		// PluginManager_StartPlugin
		//---------------------------------------
		public int PluginManager_StartPlugin(string name)
		{
			foreach (PluginInstance item in plugin_list)
			{
				// Names are not checked for uniqueness on registration, so with duplicates only
				// the first matching entry is started.
				if (item != null && item.name == name && item.plugin_info.version >= 100)
				{
					return item.assembly.Plugin_Start();
				}
			}
			// -1 means no registered entry with that name passed the checks.
			return -1;
		}
		//---------------------------------------
		// PluginManager_StopPlugin
		//---------------------------------------
		public int PluginManager_StopPlugin(string name)
		{
			foreach (PluginInstance item in plugin_list)
			{
				// Unlike starting, stopping does not look at the plugin's version.
				if (item != null && item.name == name)
				{
					return item.assembly.Plugin_Stop();
				}
			}
			return -1;
		}
		//---------------------------------------
		// PluginManager_UnregisterPlugin
		//---------------------------------------

		public int PluginManager_UnregisterPlugin(string name)
		{
			//-------------------------------------
			// stop and release matching plugins
			//-------------------------------------

			foreach (PluginInstance item in plugin_list)
			{
				// Every entry with this name is shut down, not only the first.
				if (item.name.CompareTo(name) == 0)
				{
					item.assembly.Plugin_Stop();
					item.assembly.Plugin_Destroy();
					item.assembly.Plugin_Cleanup();
			
				}
			}

			//-------------------------------------
			// exit
			//-------------------------------------
			return plugin_list.RemoveAll(item => item.name.CompareTo(name) == 0) > 0 ? 0 : -1;
		}
	}
}
