/*
 * Hosts example plugins in a window and serves their requests through the form's
 * ApplicationCallback, which Main passes to the plugin manager. Each plugin hands the host a menu
 * when created. Its worker thread then stores a seconds count in the form's settings dictionary,
 * and the menu entry reads it back on the UI thread, so both paths lock that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using PluginLibrary;

namespace PluginHost
{
	/// <summary>
	/// Example plugin: a menu named after it, and a thread that writes how many seconds it has counted.
	/// </summary>
	public class ExamplePlugin : Plugin
	{
		//--------------------------------------------------------
		// Plugin_Create
		//--------------------------------------------------------
		public override int Plugin_Create(string PluginName, PluginManagerInfo managerInfo, out PluginInfo pluginInfo)
		{
			int result = base.Plugin_Create(PluginName, managerInfo, out pluginInfo);
			// A nonzero base result is returned unchanged and no menu is registered.
			if (result == 0)
			{
				RegisterMenu menu = new RegisterMenu(PluginName);
				menu.PluginMenuAdd("Show ticks", ShowTicks, true);
				ManagerInfo.ApplicationCallback(ApplicationCallbackFunction.RegisterMenu, menu);
			}
			return result;
		}

		//--------------------------------------------------------
		// ReadTicks: the count the host holds for this plugin
		//--------------------------------------------------------
		public string ReadTicks()
		{
			// Yields "0" until the thread's first write, as the host falls back to DefaultValue
			// for a missing key.
			RegistryRead read = new RegistryRead { PluginName = PluginName, Key = "Ticks", DefaultValue = "0" };
			ManagerInfo.ApplicationCallback(ApplicationCallbackFunction.RegistryRead, read);
			return read.Value;
		}

		void ShowTicks(object sender, EventArgs e)
		{
			MessageBox.Show(ReadTicks() + " seconds counted", PluginName);
		}

		//--------------------------------------------------------
		// Plugin_ThreadFunc: writes the count once a second
		//--------------------------------------------------------
		protected override void Plugin_ThreadFunc()
		{
			// Each pass sleeps 100 ms, so every tenth pass writes one more second: pass 10 writes
			// "1", pass 20 writes "2". The loop ends within about one sleep after Plugin_ThreadRun
			// turns false.
			for (int tenths = 1; Plugin_ThreadRun; tenths++)
			{
				Thread.Sleep(100);
				if (tenths % 10 == 0)
				{
					Registry write = new Registry { PluginName = PluginName, Key = "Ticks", Value = (tenths / 10).ToString() };
					ManagerInfo.ApplicationCallback(ApplicationCallbackFunction.RegistryWrite, write);
				}
			}
		}

		public override int Plugin_Destroy() { return 0; }
		public override int Plugin_Cleanup() { return 0; }
	}

	/// <summary>
	/// The host's window: plugins' menus go to its menu bar, their settings to a dictionary.
	/// </summary>
	public class PluginHostForm : Form
	{
		Dictionary<string, string> Settings = new Dictionary<string, string>();

		public PluginHostForm()
		{
			Text = "PluginHost";
			// Setting MainMenuStrip alone does not show the strip; it must also be in Controls.
			MainMenuStrip = new MenuStrip();
			Controls.Add(MainMenuStrip);
		}

		//--------------------------------------------------------
		// ApplicationCallback
		//--------------------------------------------------------
		public int ApplicationCallback(ApplicationCallbackFunction CallbackType, object CallbackParameter)
		{
			switch (CallbackType)
			{
				case ApplicationCallbackFunction.RegisterMenu:
					MainMenuStrip.Items.Add(((RegisterMenu)CallbackParameter).PluginMenu);
					return 0;
				case ApplicationCallbackFunction.RegistryWrite:
					// Keys join plugin name and key with a backslash, for example "Alpha\Ticks".
					Registry write = (Registry)CallbackParameter;
					// Written from the plugin's thread.
					lock (Settings) Settings[write.PluginName + "\\" + write.Key] = write.Value;
					return 0;
				case ApplicationCallbackFunction.RegistryRead:
					RegistryRead read = (RegistryRead)CallbackParameter;
					// TryGetValue fills read.Value directly, which the plugin reads after the
					// call; a missing key leaves DefaultValue there.
					lock (Settings)
						if (!Settings.TryGetValue(read.PluginName + "\\" + read.Key, out read.Value)) read.Value = read.DefaultValue;
					return 0;
			}
			// Unhandled types, such as Types, report -1; handled ones report 0.
			return -1;
		}

		//--------------------------------------------------------
		// Main: one example plugin under each name given
		//--------------------------------------------------------
		[STAThread]
		static void Main(string[] args)
		{
			PluginHostForm form = new PluginHostForm();
			PluginManagerInfo info = new PluginManagerInfo { version = 100, ApplicationCallback = form.ApplicationCallback };
			using (PluginManager manager = new PluginManager(info))
			{
				foreach (string name in args)
				{
					manager.PluginManager_RegisterPlugin(name, new ExamplePlugin());
					manager.PluginManager_StartPlugin(name);
				}
				// Blocks until the window closes; only then are the plugins unregistered.
				Application.Run(form);
				foreach (string name in args)
					manager.PluginManager_UnregisterPlugin(name);
			}
		}
	}
}
