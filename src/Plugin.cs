/*
 * Abstract base for a plugin whose work runs on one background thread. Plugin_Create refuses
 * managers below version 100, stores the manager info and name, and hands back a PluginInfo with
 * version 100. Plugin_Start sets the run flag and starts a thread on the static trampoline, which
 * calls the subclass's Plugin_ThreadFunc. The volatile Plugin_ThreadRun flag is the state shared
 * with that thread: Plugin_Stop clears it and then waits one second, so the thread's work has to
 * read the flag to finish inside that wait.
 */
using System;
using System.Threading;

namespace PluginLibrary
{
    public abstract class Plugin
	{
       protected PluginManagerInfo ManagerInfo;
	   protected Thread Plugin_ThreadHandle;
       protected string PluginName;
       /// <summary>
       /// Volatile so the worker thread reads the value Plugin_Stop writes instead of a cached one.
       /// </summary>
       protected volatile Boolean Plugin_ThreadRun; 

	   //--------------------------------------------------------
	   // Constructor
	   //--------------------------------------------------------
	   public Plugin()
	   {	 
			Plugin_ThreadHandle = null;
			Plugin_ThreadRun = false;
        }

        //--------------------------------------------------------
        // Plugin_Create
        //--------------------------------------------------------
        virtual public int Plugin_Create(string PluginName, PluginManagerInfo managerInfo, out PluginInfo pluginInfo)
        {

            //--------------------------------------
            // parameter checking
            //--------------------------------------
            pluginInfo = null;
            // The out parameter is already null here, so a refused caller gets -1 and no info.
            if (managerInfo.version < 100) return -1;

            //-------------------------------------
            // copy static plugin information
            //-------------------------------------
            ManagerInfo = managerInfo;
            this.PluginName = PluginName;

            //--------------------------------------
            // fill in plugin info structure
            //--------------------------------------

            pluginInfo = new PluginInfo();
            // The base plugin always reports version 100, which meets the version check
            // PluginManager_StartPlugin makes before starting.
            pluginInfo.version = 100;

            return 0;
        }

		//--------------------------------------------------------
		// Plugin_Start
		//--------------------------------------------------------
		virtual public int Plugin_Start()
		{
			Plugin_ThreadRun = true;
			Plugin_ThreadHandle = new Thread(new ParameterizedThreadStart(Plugin_ThreadFunc));
			// The instance is passed as the thread argument so the static trampoline can find
			// which plugin to run.
			Plugin_ThreadHandle.Start(this);
			return 0;
		}

        //--------------------------------------------------------
        // Plugin_Stop
        //--------------------------------------------------------
        virtual public int Plugin_Stop()
        {	
			//-------------------------------------------------
			// Stop the plugin
			//-------------------------------------------------
			Plugin_ThreadRun=false;

			//-------------------------------------------------
			// Stop the plugin thread
			//-------------------------------------------------
			if(Plugin_ThreadHandle != null)
			{
				TimeSpan Timeout = new TimeSpan(0,0,1);
				// Join returns false if the thread is still running after the one-second timeout.
				if(!Plugin_ThreadHandle.Join(Timeout))
				{
					// Reached only when the thread did not end within that second.
					Plugin_ThreadHandle.Abort();
				}
			}

			return 0;
		}

		//--------------------------------------------------------
		// Plugin_ThreadFunc
		//--------------------------------------------------------
		static protected void Plugin_ThreadFunc(Object me)
		{
			// The argument is the object Plugin_Start passed, so the cast always finds a Plugin.
			Plugin plugin = (Plugin)me;
			plugin.Plugin_ThreadFunc();
		}

		//--------------------------------------------------------
		// 
		// Abstract functions public
		// 
		//--------------------------------------------------------
		public abstract int Plugin_Destroy();
		/// <summary>
		/// PluginManager calls Plugin_Destroy before Plugin_Cleanup, both on dispose and on
		/// unregister.
		/// </summary>
		public abstract int Plugin_Cleanup();

		//--------------------------------------------------------
		// 
		// Abstract functions protected
		// 
		//--------------------------------------------------------
		protected abstract void Plugin_ThreadFunc();
	}
}
