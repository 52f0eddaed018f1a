/*
 * Tests Plugin's forced stop and RegisterMenu directly, and ExamplePlugin against a real
 * PluginHostForm, using TestPlugin, whose thread can ignore the run flag.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using PluginHost;
using PluginLibrary;
using Xunit;

namespace PluginLibrary.Tests
{
	//--------------------------------------------------------
	// The tests' plugin: logs its calls and counts its thread's loops
	//--------------------------------------------------------
	public class TestPlugin : Plugin
	{
		/// <summary>
		/// When set, the loop keeps running after Plugin_ThreadRun turns false, so only a forced
		/// end stops it.
		/// </summary>
		public bool IgnoreStop;
		/// <summary>
		/// Volatile because the worker increments it while tests read it from another thread.
		/// </summary>
		public volatile int Ticks;
		public string Calls = "";
		public Thread Worker { get { return Plugin_ThreadHandle; } }

		/// <summary>
		/// Logs the call, then runs the base stop so the thread still ends.
		/// </summary>
		public override int Plugin_Stop() { Calls += "Stop "; return base.Plugin_Stop(); }
		public override int Plugin_Destroy() { Calls += "Destroy "; return 0; }
		public override int Plugin_Cleanup() { Calls += "Cleanup "; return 0; }
		protected override void Plugin_ThreadFunc()
		{
			while (Plugin_ThreadRun || IgnoreStop) { Ticks++; Thread.Sleep(10); }
		}
	}

	public class PluginTests
	{
		[Fact]
		public void Stop_AbortsThreadThatIgnoresFlagAfterOneSecond()
		{
			TestPlugin plugin = new TestPlugin { IgnoreStop = true };
			Assert.Equal(0, plugin.Plugin_Start());
			Stopwatch watch = Stopwatch.StartNew();
			// Stop is expected to block roughly a second for a thread that ignores the flag, then
			// end it and return 0.
			Assert.Equal(0, plugin.Plugin_Stop());
			Assert.True(watch.ElapsedMilliseconds >= 900);
			Assert.True(plugin.Worker.Join(500));
		}

		[Fact]
		public void RegisterMenu_NamesItemAndRunsEntryHandlers()
		{
			string clicked = "";
			RegisterMenu menu = new RegisterMenu("Alpha");
			menu.PluginMenuAdd("One", (s, e) => clicked += "One", true);
			menu.PluginMenuAdd("Two", (s, e) => clicked += "Two", true);
			Assert.Equal("Alpha", menu.PluginMenu.Name);
			Assert.Equal("Alpha", menu.PluginMenu.Text);
			ToolStripItemCollection items = menu.PluginMenu.DropDown.Items;
			Assert.Equal(new[] { "One", "Two" }, new[] { items[0].Text, items[1].Text });
			// Clicking the second entry runs only its own handler.
			items[1].PerformClick();
			Assert.Equal("Two", clicked);
		}

		[Fact]
		public void ExamplePlugin_HandsMenuToHostAndKeepsItsTicksThere()
		{
			PluginHostForm host = new PluginHostForm();
			ExamplePlugin plugin = new ExamplePlugin();
			using (PluginManager manager = new PluginManager(new PluginManagerInfo { version = 100, ApplicationCallback = host.ApplicationCallback }))
			{
				manager.PluginManager_RegisterPlugin("Alpha", plugin);
				// The strip starts empty, so the plugin's menu lands at index 0, named after the
				// plugin.
				Assert.Equal("Alpha", host.MainMenuStrip.Items[0].Name);
				Assert.Equal("0", plugin.ReadTicks());
				manager.PluginManager_StartPlugin("Alpha");
				// The first write follows ten 100 ms sleeps, about one second, inside the 3 s
				// wait.
				Assert.True(SpinWait.SpinUntil(() => plugin.ReadTicks() == "1", 3000));
				manager.PluginManager_UnregisterPlugin("Alpha");
			}
			Assert.Equal(-1, host.ApplicationCallback(ApplicationCallbackFunction.Types, null));
		}
	}
}
