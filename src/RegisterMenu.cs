/*
 * Builds a Windows Forms menu entry named after a plugin and lets the plugin add drop-down items,
 * each with its own click handler.
 */
using System;
using System.Windows.Forms;

namespace PluginLibrary
{
	public class RegisterMenu
	{ 
		public delegate string HoverTextDelegate();

		public string PluginName;
		public HoverTextDelegate HoverText;
		public ToolStripMenuItem PluginMenu;

		#region "API"
		//create
		public RegisterMenu( string PluginName)
		{
		  this.PluginName = PluginName;
		  this.PluginMenu = new ToolStripMenuItem();
		  this.PluginMenu.Name = PluginName;
		  this.PluginMenu.Text = PluginName;
		}


		public void PluginMenuAdd(string Text, EventHandler OnClick, bool EnableControl)
		{
			ToolStripMenuItem item = new ToolStripMenuItem();
			item.Text = Text;
			// The flag is stored boxed in the item's Tag for whoever reads the menu later.
			item.Tag = EnableControl;
			item.Click += OnClick;
			PluginMenu.DropDown.Items.Add(item);
		}
		#endregion
	}
}
