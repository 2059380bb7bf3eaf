/*
 * Drives the attribute dialog of a newly created project through edits, adds and a removal, then
 * parses the project's bin/Hello.jam with AttributeManager to check that only the accepted changes
 * were written. Edit selects the list row whose second column equals the name, fills the name and
 * value boxes and clicks the given button.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	public class AttributeTest
	{
		private static void Edit(Form f, string name, string value, string button)
		{
			// Every row is assigned, so earlier selections are cleared and a name with no row
			// selects nothing.
			foreach(ListViewItem item in ((ListView)UI.Find(f, "attributeListView")).Items){
				item.Selected = (item.SubItems[1].Text == name);
			}
			UI.Find(f, "nameTextBox").Text = name;
			UI.Find(f, "valueTextBox").Text = value;
			UI.Click(f, button);
		}

		[Fact]
		public void AttributeSettingWritesTheJam()
		{
			if(Child.Start(this)){
				return;
			}
			string root = UI.NewWorkDir();
			MainForm form = null;
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					UI.Call(form, "DoNew");
					UI.Call(form, "DoAttributeSetting");
					form.Dispose();
				},
				UI.DismissWarning,
				UI.NewHello,
				f => UI.Click(f, "okButton"),
				f => {
					Edit(f, "AppVer", "1.5", "editButton");
					Edit(f, "UseNetwork", "http", "editButton");
					Edit(f, "MyKey", "one", "addButton");
					// A name in use, required or the user's own, is refused.
					Edit(f, "AppName", "x", "addButton");
					Edit(f, "MyKey", "two", "addButton");
					// Changing only the value of a user attribute is no duplicate.
					Edit(f, "MyKey", "three", "editButton");
					Edit(f, "Other", "gone", "addButton");
					Edit(f, "Other", "", "removeButton");
					// OK with an empty required value is refused.
					Edit(f, "AppClass", "", "editButton");
					UI.Click(f, "okButton");
					// The dialog is still shown because the empty AppClass was refused.
					Assert.True(f.Visible);
					Edit(f, "AppClass", "jp.example.Hello", "editButton");
					UI.Click(f, "okButton");
				},
				UI.DismissWarning,
				UI.DismissWarning,
				UI.DismissWarning);
			AttributeManager jam = new AttributeManager();
			jam.DoParse(Path.Combine(root, "apps/Hello/bin/Hello.jam"));
			Assert.Equal("jp.example.Hello", jam.MustAttributeList["AppClass"]);
			Assert.Equal("1.5", jam.MayAttributeList["AppVer"]);
			Assert.Equal("http", jam.MayAttributeList["UseNetwork"]);
			Assert.Equal("three", jam.UserAttributeList["MyKey"]);
			// Single holds because Other was removed and the second add of MyKey was refused,
			// leaving MyKey with the value from its edit.
			Assert.Single(jam.UserAttributeList);
		}
	}
}
