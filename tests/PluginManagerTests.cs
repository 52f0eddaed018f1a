/*
 * Checks PluginManager through its return codes, 0 for success and -1 for refusal, and through
 * TestPlugin's call log and thread state, covering registration, start and stop, unregistering and
 * disposal.
 */
using System.Threading;
using PluginLibrary;
using Xunit;

namespace PluginLibrary.Tests
{
	public class PluginManagerTests
	{
		static PluginManager NewManager(int version)
		{
			// No callback is set because TestPlugin never calls the host.
			return new PluginManager(new PluginManagerInfo { version = version });
		}

		[Fact]
		public void RegisterStartStop_RunsAndEndsThePluginThread()
		{
			TestPlugin plugin = new TestPlugin();
			PluginManager manager = NewManager(100);
			Assert.Equal(0, manager.PluginManager_RegisterPlugin("A", plugin));
			Assert.Equal(0, manager.PluginManager_StartPlugin("A"));
			Assert.True(SpinWait.SpinUntil(() => plugin.Ticks > 0, 2000));
			Assert.Equal(0, manager.PluginManager_StopPlugin("A"));
			Assert.Equal(-1, manager.PluginManager_StopPlugin("B"));
			// Stop returns only after the worker thread has ended.
			Assert.False(plugin.Worker.IsAlive);
		}

		[Fact]
		public void RefusedOrUnknownName_CannotStart()
		{
			// A manager of version 99 refuses registration, so the name stays unknown and cannot
			// start.
			PluginManager old = NewManager(99);
			Assert.Equal(-1, old.PluginManager_RegisterPlugin("A", new TestPlugin()));
			Assert.Equal(-1, old.PluginManager_StartPlugin("A"));
			PluginManager manager = NewManager(100);
			manager.PluginManager_RegisterPlugin("A", new TestPlugin());
			Assert.Equal(-1, manager.PluginManager_StartPlugin("B"));
		}

		[Fact]
		public void Unregister_ReleasesOnceAndForgetsThePlugin()
		{
			TestPlugin plugin = new TestPlugin();
			using (PluginManager manager = NewManager(100))
			{
				manager.PluginManager_RegisterPlugin("A", plugin);
				Assert.Equal(0, manager.PluginManager_UnregisterPlugin("A"));
				Assert.Equal(-1, manager.PluginManager_StartPlugin("A"));
				Assert.Equal(-1, manager.PluginManager_UnregisterPlugin("B"));
			}
			// Unregistering a plugin that was never started still calls Stop, Destroy and Cleanup,
			// each once; disposing the manager afterwards calls none of them again.
			Assert.Equal("Stop Destroy Cleanup ", plugin.Calls);
		}

		[Fact]
		public void Dispose_DestroysThenCleansUpEachPlugin()
		{
			TestPlugin first = new TestPlugin(), second = new TestPlugin();
			using (PluginManager manager = NewManager(100))
			{
				manager.PluginManager_RegisterPlugin("A", first);
				manager.PluginManager_RegisterPlugin("B", second);
			}
			// Disposal destroys and cleans up each plugin still registered, without calling Stop.
			Assert.Equal("Destroy Cleanup ", first.Calls);
			Assert.Equal("Destroy Cleanup ", second.Calls);
		}
	}
}
