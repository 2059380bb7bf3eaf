/*
 * Runs whole builds of a two-class project from the main form and checks the files and console
 * text left behind. Run makes a fresh work directory, climbs from the startup path to the folder
 * holding stubs, and passes the settings handler, the project creation handlers and each test's
 * own handlers after the action that drives the form; the tests then call DoBuild and inspect
 * ppsrc, bin2 and the console. Contains searches class-file bytes for attribute names.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	/// <summary>
	/// The build jobs with the JDK, Debian's ProGuard and the stand-ins in stubs/.
	/// </summary>
	public class BuildTest
	{
		/// <summary>
		/// Counter.add gets 0, 1, 2 from the #else line, which the tests expect to stay live, or 0,
		/// -1, -2 from the DEBUG line.
		/// </summary>
		private static readonly string HELLO = string.Join("\n",
			"import com.nttdocomo.ui.IApplication;",
			"public class Hello extends IApplication {",
			"	public void start() {",
			"		for (int i = 0; i < 3; i++) {",
			"#if DEBUG",
			"			Counter.add(-i);",
			"#else",
			"			Counter.add(i);",
			"#endif",
			"		}",
			"		terminate();",
			"	}",
			"}");

		private static readonly string COUNTER = string.Join("\n",
			"public class Counter {",
			"	static int total;",
			"	public static void add(int n) {",
			"		total += n;",
			"		if (total > 100) {",
			"			total = 0;",
			"		}",
			"	}",
			"}");

		private string root;
		private string repo;
		private MainForm form;

		/// <summary>
		/// Starts the program, enters the settings through 環境設定 and makes the project "Hello"
		/// through New, then runs the steps.
		/// </summary>
		private void Run(Action steps, params Action<Form>[] handlers)
		{
			root = UI.NewWorkDir();
			repo = Application.StartupPath;
			// Climbs one parent at a time; if no ancestor holds stubs, GetDirectoryName returns
			// null and Path.Combine throws.
			while(!Directory.Exists(Path.Combine(repo, "stubs"))){
				repo = Path.GetDirectoryName(repo);
			}
			Action<Form> settings = f => {
				UI.Find(f, "j2SDKRootPathTextBox").Text = Directory.GetDirectories("/usr/lib/jvm", "java-17-openjdk-*")[0];
				UI.Find(f, "classPathTextBox").Text = repo + "/stubs/doja.jar";
				UI.Find(f, "preverifyToolPathTextBox").Text = repo + "/stubs/preverify";
				((CheckBox)UI.Find(f, "usePreprocessorCheckBox")).Checked = true;
				((CheckBox)UI.Find(f, "useJavacOptionCheckBox")).Checked = true;
				UI.Find(f, "javacOptionTextBox").Text = "-source 8 -target 8";
				((CheckBox)UI.Find(f, "useRetroGuardCheckBox")).Checked = true;
				UI.Find(f, "retroGuardJarPathTextBox").Text = "/usr/share/java/proguard.jar";
				DataGridView grid = (DataGridView)UI.Find(f, "executeDataGridView");
				// ExecuteRunsTheEmulatorEntry expects these to run with -i
				// root/apps/Hello/bin2/Hello.jam and -i root/apps/Hello/none.jam, so %PROJ-BIN%,
				// %PROJ-NAME% and %PROJ-DIR% stand for bin2, Hello and the project folder.
				grid.Rows.Add("emulator", repo + "/stubs/emulator", "-i %PROJ-BIN%/%PROJ-NAME%.jam");
				grid.Rows.Add("none", repo + "/stubs/emulator", "-i %PROJ-DIR%/none.jam");
				UI.Click(f, "okButton");
			};
			UI.Run(() => {
					form = new MainForm();
					form.Show();
					UI.Call(form, "envMenuItem_Click", null, EventArgs.Empty);
					UI.Call(form, "DoNew");
					File.WriteAllText(Path.Combine(root, "apps/Hello/src/Hello.java"), HELLO);
					File.WriteAllText(Path.Combine(root, "apps/Hello/src/Counter.java"), COUNTER);
					steps();
					form.Dispose();
				},
				new Action<Form>[]{UI.DismissWarning, settings, UI.NewHello, f => UI.Click(f, "okButton")}.Concat(handlers).ToArray());
		}

		/// <summary>
		/// Inside this class the name Console means this property, the form's textBox1 text, not
		/// System.Console.
		/// </summary>
		private string Console
		{
			get{return ((Control)UI.Field(form, "textBox1")).Text;}
		}

		private string Bin2(string name)
		{
			return Path.Combine(root, "apps/Hello/bin2", name);
		}

		/// <summary>
		/// The error dialog that a failed build shows.
		/// </summary>
		private static readonly Action<Form> DismissError = f => {
			Assert.Equal("エラー", f.Text);
			f.Close();
		};

		/// <summary>
		/// Tries each start offset that leaves room for the whole pattern, counting matching bytes
		/// in j; a count equal to the pattern length is a hit. A 3-byte pattern in 5 bytes tries
		/// offsets 0, 1 and 2, and an empty pattern matches at once.
		/// </summary>
		private static bool Contains(byte[] data, string ascii)
		{
			byte[] part = Encoding.ASCII.GetBytes(ascii);
			for(int i = 0; i + part.Length <= data.Length; i++){
				int j = 0;
				while(j < part.Length && data[i + j] == part[j]){
					j++;
				}
				if(j == part.Length){
					return true;
				}
			}
			return false;
		}

		private void AssertJamSizeIsJarLength()
		{
			AttributeManager jam = new AttributeManager();
			jam.DoParse(Bin2("Hello.jam"));
			// AppSize must be the jar's byte count as decimal text, such as "1234" for a 1234-byte
			// jar.
			Assert.Equal(new FileInfo(Bin2("Hello.jar")).Length.ToString(), jam.MustAttributeList["AppSize"]);
		}

		[Fact]
		public void BuildPreprocessesObfuscatesPreverifiesAndPackages()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
				// CLASSPATH.txt in bin2 replaces the class library; it ends in a line break.
				File.WriteAllText(Bin2("CLASSPATH.txt"), repo + "/stubs/doja.jar\n");
				UI.Call(form, "DoBuild", true);
			});
			Assert.Contains("CLASSPATHを \"" + repo + "/stubs/doja.jar\" に置き換えました。", Console);
			Assert.Contains("プロジェクト \"Hello\" のビルドは正常に終了しました。", Console);
			string pp = File.ReadAllText(Path.Combine(root, "apps/Hello/ppsrc/Hello.java"));
			// The DEBUG line comes out prefixed with //, while the #else line follows a newline
			// with no prefix.
			Assert.Contains("//			Counter.add(-i);", pp);
			Assert.Contains("\n			Counter.add(i);", pp);
			using(ZipArchive jar = ZipFile.OpenRead(Bin2("Hello.jar"))){
				// The application class keeps its name; Counter is renamed.
				Assert.Null(jar.GetEntry("Counter.class"));
				Assert.Contains("Counter -> ", File.ReadAllText(Bin2("ProGuard.log")));
				MemoryStream hello = new MemoryStream();
				jar.GetEntry("Hello.class").Open().CopyTo(hello);
				// The preverifier's CLDC "StackMap" attribute; javac writes only "StackMapTable".
				Assert.True(Contains(hello.ToArray(), "\u0001\u0000\u0008StackMap"));
			}
			Assert.False(File.Exists(Bin2("TMP_Hello.jar")));
			AssertJamSizeIsJarLength();
		}

		private static readonly Action<Form> ToggleObfuscation = f => {
			CheckBox obfuscate = (CheckBox)UI.Find(f, "useRetroGuardCheckBox");
			obfuscate.Checked = !obfuscate.Checked;
			UI.Click(f, "okButton");
		};

		[Fact]
		public void BuildsWithoutObfuscationAndAgainstALibJar()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
					UI.Call(form, "envMenuItem_Click", null, EventArgs.Empty);
					UI.Call(form, "DoBuild", true);
					Assert.Contains("プロジェクト \"Hello\" のビルドは正常に終了しました。", Console);
					using(ZipArchive jar = ZipFile.OpenRead(Bin2("Hello.jar")))
					using(ZipArchive lib = ZipFile.Open(Path.Combine(root, "apps/Hello/lib/ext.jar"), ZipArchiveMode.Create)){
						MemoryStream hello = new MemoryStream();
						jar.GetEntry("Hello.class").Open().CopyTo(hello);
						// The bytes 1, 0, 8 are a class-file UTF-8 constant tag and a two-byte
						// length of 8, the length of "StackMap"; "StackMapTable" carries length
						// 13, so it cannot match.
						Assert.True(Contains(hello.ToArray(), "\u0001\u0000\u0008StackMap"));
						// Counter becomes the lib JAR's class that the source calls.
						using(Stream counter = lib.CreateEntry("Counter.class").Open()){
							jar.GetEntry("Counter.class").Open().CopyTo(counter);
						}
					}
					File.Delete(Path.Combine(root, "apps/Hello/src/Counter.java"));
					UI.Call(form, "envMenuItem_Click", null, EventArgs.Empty);
					UI.Call(form, "DoBuild", true);
					// Both success lines must be present, one from each build.
					Assert.Equal(2, Regex.Matches(Console, "プロジェクト \"Hello\" のビルドは正常に終了しました。").Count);
				},
				ToggleObfuscation,
				ToggleObfuscation);
		}

		[Fact]
		public void PackageAloneRepackages()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
				UI.Call(form, "DoBuild", true);
				// Packaging compiles nothing: a broken source does not matter, a new resource does.
				File.WriteAllText(Path.Combine(root, "apps/Hello/src/Hello.java"), "broken");
				File.WriteAllText(Path.Combine(root, "apps/Hello/res/data.txt"), "resource");
				// false repackages without compiling, as the broken Hello.java shows.
				UI.Call(form, "DoBuild", false);
			});
			Assert.DoesNotContain("Error", Console);
			using(ZipArchive jar = ZipFile.OpenRead(Bin2("Hello.jar"))){
				Assert.NotNull(jar.GetEntry("Hello.class"));
				Assert.NotNull(jar.GetEntry("data.txt"));
			}
			AssertJamSizeIsJarLength();
		}

		[Fact]
		public void ConsoleSelectsCopiesAndClearsTheBuildOutput()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
				UI.Call(form, "DoBuild", true);
				RichTextBox console = (RichTextBox)UI.Field(form, "textBox1");
				UI.Call(form, "selectAllMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(console.Text, console.SelectedText);
				UI.Call(form, "copyMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(console.Text, Clipboard.GetText());
				UI.Call(form, "clearMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal("", console.Text);
			});
		}

		[Fact]
		public void ExecuteRunsTheEmulatorEntry()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
				UI.Call(form, "DoBuild", true);
				Menu.MenuItemCollection items = ((MenuItem)UI.Field(form, "executeMenuItem")).MenuItems;
				// items[0] and items[1] are expected to match the emulator and none rows added in
				// Run.
				UI.Call(form, "executeMenuItems_Click", items[0], EventArgs.Empty);
				WaitForConsole("Starting Hello from " + Bin2("Hello.jar"));
				// What the emulator writes to stderr reaches the console too.
				UI.Call(form, "executeMenuItems_Click", items[1], EventArgs.Empty);
				WaitForConsole("usage: emulator -i APP.jam");
			});
			Assert.Contains("/stubs/emulator\" -i " + Bin2("Hello.jam"), Console);
			Assert.Contains("/stubs/emulator\" -i " + root + "/apps/Hello/none.jam", Console);
		}

		private void WaitForConsole(string text)
		{
			// Polls up to 200 times at 100 ms, about 20 seconds, pumping the message loop between
			// checks; the final Assert fails on timeout.
			for(int i = 0; i < 200 && !Console.Contains(text); i++){
				Application.DoEvents();
				Thread.Sleep(100);
			}
			Assert.Contains(text, Console);
		}

		[Fact]
		public void FailedBuildsEndInTheirErrorMessage()
		{
			if(Child.Start(this)){
				return;
			}
			Run(() => {
					File.WriteAllText(Path.Combine(root, "apps/Hello/src/Counter.java"), "public class Counter {\n#if A &&\n}");
					UI.Call(form, "DoBuild", true);
					Assert.Contains("構文が終了していません : Line 2", Console);
					Assert.Contains("Error : プリプロセッサ処理中にエラーが発生しました。", Console);
					// An unclosed class passes the preprocessor and fails in javac instead.
					File.WriteAllText(Path.Combine(root, "apps/Hello/src/Counter.java"), "public class Counter {");
					UI.Call(form, "DoBuild", true);
					Assert.Contains("Counter.java:1: error:", Console);
					Assert.Contains("Error : コンパイル処理中にエラーが発生しました。", Console);
					UI.WaitForDialogs();
				},
				DismissError,
				DismissError);
			Assert.False(File.Exists(Bin2("Hello.jar")));
		}
	}
}
