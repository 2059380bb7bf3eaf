using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.ZensaRo.DoJaBuilder2.Tests
{
	/// <summary>
	/// Drives the program as a user would. The steps run on a UI thread of their own; each dialog
	/// that opens, on any thread, is handed to the next handler on its own thread. The build's
	/// progress dialog closes by itself and is left alone.
	/// </summary>
	internal static class UI
	{
		/// <summary>
		/// Dismisses a warning (警告): the launch-count one that every start shows, or a refusal.
		/// </summary>
		internal static readonly Action<Form> DismissWarning = f => {
			Assert.Equal("警告", f.Text);
			f.Close();
		};

		/// <summary>
		/// Fills the new project dialog for the project "Hello" with the main class Hello.
		/// </summary>
		internal static readonly Action<Form> NewHello = f => {
			Find(f, "projectNameTextBox").Text = "Hello";
			Find(f, "classNameTextBox").Text = "Hello";
			Click(f, "okButton");
		};

		private static Queue<Action<Form>> queue;

		internal static void Run(Action steps, params Action<Form>[] handlers)
		{
			queue = new Queue<Action<Form>>(handlers);
			List<Form> handled = new List<Form>();
			Exception error = null;
			bool done = false;
			Thread poller = new Thread(() => {
				while(!done){
					Thread.Sleep(200);
					foreach(Form f in new ArrayList(Application.OpenForms)){
						if(!f.Visible || !f.Modal || f is ProcessDialog || handled.Contains(f)){
							continue;
						}
						handled.Add(f);
						Action<Form> handler = queue.Count > 0 ? queue.Dequeue() : null;
						f.BeginInvoke((MethodInvoker)delegate {
							try{
								if(handler == null){
									throw new Exception("unexpected dialog: " + f.Text);
								}
								handler(f);
							}
							catch(Exception e){
								error = error ?? e;
								f.Close();
							}
						});
					}
					handled.RemoveAll(f => !f.Visible);
				}
			});
			Thread ui = new Thread(() => {
				try{
					steps();
				}
				catch(Exception e){
					error = error ?? e;
				}
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			poller.Start();
			ui.Start();
			bool finished = ui.Join(TimeSpan.FromMinutes(2));
			done = true;
			poller.Join();
			Assert.True(finished, "the steps did not finish");
			if(error != null){
				throw new Exception(error.Message, error);
			}
			Assert.Empty(queue);
		}

		/// <summary>
		/// Runs the steps' messages, as the program's own loop would, until every dialog that a
		/// handler waits for has opened: the build thread's error message can come after DoBuild
		/// has returned.
		/// </summary>
		internal static void WaitForDialogs()
		{
			for(int i = 0; i < 200 && queue.Count > 0; i++){
				Application.DoEvents();
				Thread.Sleep(100);
			}
		}

		internal static void Click(Form f, string name)
		{
			((Button)Find(f, name)).PerformClick();
		}

		internal static Control Find(Form f, string name)
		{
			return f.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Calls a member of the program that the locked menus would otherwise reach.
		/// </summary>
		internal static object Call(object target, string name, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			try{
				return method.Invoke(target, args);
			}
			catch(TargetInvocationException e){
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// A fresh working folder, so that the program's "../apps" lies inside it, and none of the
		/// files that an earlier start saved.
		/// </summary>
		internal static string NewWorkDir()
		{
			File.Delete(Path.Combine(Application.StartupPath, "DoJaBuilder2_Setting.resources"));
			File.Delete(Path.Combine(Application.StartupPath, "DoJaBuilder2.resources"));
			string dir = Path.Combine(Path.GetTempPath(), "DoJaBuilder2.Tests", Guid.NewGuid().ToString("N"), "run");
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			return Path.GetDirectoryName(dir);
		}
	}
}
