/*
 * Fills the environment settings dialog opened by envMenuItem_Click and picks the JDK folder in a
 * folder tree. It then checks that OK rebuilds the Execute menu, unlocks New, and saves values
 * that a fresh MainForm reads back into settingResourceList. The five handlers take the start
 * warning, the settings dialog, its refusal warning, the folder dialog, and the second start's
 * warning.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	public class SettingTest
	{
		[Fact]
		public void SettingsAreSavedAndBuildTheExecuteMenu()
		{
			if(Child.Start(this)){
				return;
			}
			UI.NewWorkDir();
			MainForm form = null;
			SortedList readBack = null;
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					UI.Call(form, "envMenuItem_Click", null, EventArgs.Empty);
					Menu.MenuItemCollection items = ((MenuItem)UI.Field(form, "executeMenuItem")).MenuItems;
					// Of the three rows, the one with an empty name is left out, so two items
					// remain, each labelled with its index as mnemonic.
					Assert.Equal(2, items.Count);
					Assert.Equal("i-mode(&0)", items[0].Text);
					Assert.Equal("other(&1)", items[1].Text);
					Assert.True(((MenuItem)UI.Field(form, "newMenuItem")).Enabled);
					form.Dispose();
					// A new start reads them back.
					form = new MainForm();
					readBack = (SortedList)UI.Field(form, "settingResourceList");
					form.Dispose();
				},
				UI.DismissWarning,
				f => {
					// OK with no JDK folder is refused.
					UI.Click(f, "okButton");
					Assert.True(f.Visible);
					// The folder dialog opens here and is taken by the fourth handler before this
					// one goes on.
					UI.Click(f, "j2SDKRootPathButton");
					UI.Find(f, "classPathTextBox").Text = "/opt/doja/lib/classes.zip";
					UI.Find(f, "preverifyToolPathTextBox").Text = "/opt/doja/bin/preverify";
					((CheckBox)UI.Find(f, "usePreprocessorCheckBox")).Checked = true;
					((CheckBox)UI.Find(f, "useJavacOptionCheckBox")).Checked = true;
					UI.Find(f, "javacOptionTextBox").Text = "-source 8 -target 8";
					DataGridView grid = (DataGridView)UI.Find(f, "executeDataGridView");
					grid.Rows.Add("i-mode", "/opt/doja/bin/emulator", "-i %PROJ-BIN%/%PROJ-NAME%.jam");
					grid.Rows.Add("", "left out", "");
					grid.Rows.Add("other", "/usr/bin/true", "");
					UI.Click(f, "okButton");
				},
				UI.DismissWarning,
				f => {
					// The folder tree: open the root and choose "tmp".
					TreeView tree = (TreeView)UI.Find(f, "dirTreeView");
					tree.Nodes[0].Expand();
					foreach(TreeNode node in tree.Nodes[0].Nodes){
						if(node.Text == "tmp"){
							tree.SelectedNode = node;
						}
						// /proc/1 holds folders that this user may not list, such as map_files
						// here; they are shown without sub-folders.
						if(node.Text == "proc"){
							node.Expand();
							node.Nodes.Cast<TreeNode>().First(n => n.Text == "1").Expand();
						}
					}
					UI.Click(f, "okButton");
				},
				UI.DismissWarning);
			// Checkboxes are saved as "True" or "False". The row saved with index 1 is the third
			// one added, since the skipped row takes no index, so no index 2 exists.
			Assert.Equal("/tmp", readBack["J2SDKRootPath"]);
			Assert.Equal("/opt/doja/lib/classes.zip", readBack["ClassPath"]);
			Assert.Equal("True", readBack["UsePreprocessor"]);
			Assert.Equal("False", readBack["PreprocessorUseCommentSyntax"]);
			Assert.Equal("False", readBack["UseRetroGuard"]);
			Assert.Equal("", readBack["RetroGuardJarPath"]);
			Assert.Equal("-i %PROJ-BIN%/%PROJ-NAME%.jam", readBack["ExecuteArg-0"]);
			Assert.Equal("/usr/bin/true", readBack["ExecuteApplication-1"]);
			Assert.False(readBack.Contains("ExecuteName-2"));
		}
	}
}
