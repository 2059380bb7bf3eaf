using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	/// <summary>
	/// The program reads its data files from Application.StartupPath, the folder of the process's
	/// executable. Under the test runner that is the runner's own folder, so a test that starts
	/// MainForm runs again in a child process of this assembly, whose folder holds those files.
	/// </summary>
	public static class Child
	{
		/// <summary>
		/// In the test runner: runs the calling test in a child process and returns true once it has
		/// passed. In the child: returns false, and the test goes on.
		/// </summary>
		internal static bool Start(object test, [CallerMemberName] string name = null)
		{
			if(Assembly.GetEntryAssembly() == typeof(Child).Assembly){
				return false;
			}
			// CodeBase, since the runner may have shadow-copied this assembly away from its folder.
			string exe = new Uri(typeof(Child).Assembly.CodeBase).LocalPath;
			ProcessStartInfo info = new ProcessStartInfo("mono", "--debug \"" + exe + "\" " + test.GetType().FullName + " " + name);
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			Process child = Process.Start(info);
			System.Threading.Tasks.Task<string> error = child.StandardError.ReadToEndAsync();
			// A window thread that hangs can keep the child from exiting.
			if(!child.WaitForExit(300000)){
				child.Kill();
				child.WaitForExit();
			}
			Assert.True(child.ExitCode == 0, error.Result);
			return true;
		}

		public static int Main(string[] args)
		{
			Type type = typeof(Child).Assembly.GetType(args[0]);
			try{
				type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
			}
			catch(TargetInvocationException e){
				Console.Error.WriteLine(e.InnerException);
				Environment.Exit(1);
			}
			// Ends the process even where a window's thread is still running.
			Environment.Exit(0);
			return 0;
		}
	}
}
