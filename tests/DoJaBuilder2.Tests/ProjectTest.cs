/*
 * Drives MainForm through the about box, exit, New and Open. Each test first reruns itself in a
 * child process through Child.Start, then NewWorkDir removes the saved resources and moves into a
 * fresh folder. UI.Run runs the steps while the handlers, in order, take the modal dialogs as they
 * open; in every test here the first is the warning that a start shows. Checks after Run read what
 * the steps left on disk or in the form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	public class ProjectTest
	{
		[Fact]
		public void StartsLockedAndShowsTheVersion()
		{
			if(Child.Start(this)){
				return;
			}
			UI.NewWorkDir();
			MainForm form = null;
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					// With both resource files deleted by NewWorkDir, New, Open and the toolbar
					// start disabled.
					Assert.False(((MenuItem)UI.Field(form, "newMenuItem")).Enabled);
					Assert.False(((MenuItem)UI.Field(form, "openMenuItem")).Enabled);
					Assert.False(((ToolBar)UI.Field(form, "toolBar1")).Enabled);
					UI.Call(form, "aboutMenuItem_Click", null, EventArgs.Empty);
					form.Dispose();
				},
				UI.DismissWarning,
				f => {
					Assert.Equal(MainForm.APPLICATION_URL, UI.Find(f, "urlLabel").Text);
					UI.Click(f, "okButton");
				});
		}

		[Fact]
		public void ExitSavesTheSizeAndTheNextStartIsStillLocked()
		{
			if(Child.Start(this)){
				return;
			}
			UI.NewWorkDir();
			UI.Run(() => {
					MainForm form = new MainForm();
					form.Show();
					form.ClientSize = new Size(600, 280);
					// Exiting writes the client size as width and height into
					// DoJaBuilder2.resources, and the next MainForm restores it; that second start
					// shows its own warning, hence the second DismissWarning.
					UI.Call(form, "exitMenuItem_Click", null, EventArgs.Empty);
					Hashtable saved = new Hashtable();
					using(ResourceReader reader = new ResourceReader(Path.Combine(Application.StartupPath, "DoJaBuilder2.resources"))){
						foreach(DictionaryEntry entry in reader){
							saved[entry.Key] = entry.Value;
						}
					}
					Assert.Equal(600, (int)saved["width"]);
					Assert.Equal(280, (int)saved["height"]);
					form = new MainForm();
					form.Show();
					Assert.Equal(new Size(600, 280), form.ClientSize);
					Assert.False(((MenuItem)UI.Field(form, "newMenuItem")).Enabled);
					form.Dispose();
				},
				UI.DismissWarning,
				UI.DismissWarning);
		}

		[Fact]
		public void NewMakesTheFoldersAndTheJam()
		{
			if(Child.Start(this)){
				return;
			}
			string root = UI.NewWorkDir();
			MainForm form = null;
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					// DoNew takes four dialogs in order: the start warning, the new project
					// dialog, the warning for the empty class name raised inside that handler, and
					// one more with an OK button.
					UI.Call(form, "DoNew");
					Assert.Equal("Hello - " + Application.ProductName, form.Text);
					form.Dispose();
				},
				UI.DismissWarning,
				f => {
					UI.Find(f, "projectNameTextBox").Text = "Hello";
					// An empty field is refused; the warning is dismissed and the dialog stays.
					UI.Click(f, "okButton");
					Assert.True(f.Visible);
					UI.Find(f, "classNameTextBox").Text = "jp.example.HelloApp";
					UI.Click(f, "okButton");
				},
				UI.DismissWarning,
				f => UI.Click(f, "okButton"));
			// root is the parent of the working folder, where the program's ../apps resolves.
			foreach(string dir in new string[]{"bin", "bin2", "src", "lib/classes", "res", "classes", "tmp", "ppsrc"}){
				Assert.True(Directory.Exists(Path.Combine(root, "apps/Hello", dir)), dir);
			}
			string[] jam = File.ReadAllLines(Path.Combine(root, "apps/Hello/bin/Hello.jam"));
			// The first line may begin with a byte order mark.
			Assert.Equal("AppName = Hello", jam[0].TrimStart('\uFEFF'));
			Assert.Equal("PackageURL = Hello.jar", jam[1]);
			Assert.Equal("AppClass = jp.example.HelloApp", jam[3]);
			// Only the day and date are compared, in invariant format, so the time written does
			// not matter.
			Assert.StartsWith("LastModified = " + DateTime.Now.ToString("ddd, dd MMM yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo), jam[4]);
		}

		[Fact]
		public void OpenReadsTheJamBack()
		{
			if(Child.Start(this)){
				return;
			}
			string root = UI.NewWorkDir();
			Directory.CreateDirectory(Path.Combine(root, "apps/Game/bin"));
			// Open sorts the jam's keys into three lists: PackageURL and AppSize into
			// MustAttributeList, AppVer into MayAttributeList, and MyKey into UserAttributeList.
			File.WriteAllLines(Path.Combine(root, "apps/Game/bin/Game.jam"), new string[]{
				"AppName = Game", "PackageURL = http://example.com/Game.jar", "AppSize = 1234",
				"AppClass = Game", "LastModified = Tue, 01 Dec 2026 10:00:00", "AppVer = 2.0", "MyKey = my value"});
			MainForm form = null;
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					UI.Call(form, "doOpen");
					form.Dispose();
				},
				UI.DismissWarning,
				f => {
					// OK with nothing selected is refused.
					UI.Click(f, "okButton");
					Assert.True(f.Visible);
					((ListBox)UI.Find(f, "projectListBox")).SelectedItem = "Game";
					UI.Click(f, "okButton");
				},
				UI.DismissWarning);
			Assert.Equal("Game", MainForm.PROJECT_NAME);
			Assert.Equal("http://example.com/Game.jar", form.attManager.MustAttributeList["PackageURL"]);
			Assert.Equal("1234", form.attManager.MustAttributeList["AppSize"]);
			Assert.Equal("2.0", form.attManager.MayAttributeList["AppVer"]);
			Assert.Equal("my value", form.attManager.UserAttributeList["MyKey"]);
			// Opening also creates the ppsrc folder, which the hand-written project lacked.
			Assert.True(Directory.Exists(Path.Combine(root, "apps/Game/ppsrc")));
		}
	}
}
