using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Backend.Tests
{
	/// <summary>
	/// Runs a Windows Forms program's Main in this process on its own STA thread and plays the
	/// user: each step waits until the window it expects is the one in front (enabled, no dialog
	/// over it), then acts on it on the UI thread. Message boxes are steps too: their text is kept
	/// and they are answered with the given button.
	/// </summary>
	public static class Ui
	{
		// One UI thread for every run: Mono's WindowsFormsSynchronizationContext posts to a control
		// of the first thread that made one, so BackgroundWorker events reach only that thread.
		static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		static Control marshal;

		static Control StartUiThread()
		{
			Control control = null;
			var ready = new ManualResetEvent(false);
			var ui = new Thread(() =>
			{
				control = new Control();
				control.CreateControl();
				ready.Set();
				foreach (Action run in work.GetConsumingEnumerable())
					run();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			ready.WaitOne();
			return control;
		}

		public sealed class Step
		{
			internal string Name;
			internal Func<Form, bool> Matches;
			internal Action<Form> Act;
			internal bool AtCreation;
		}

		/// <summary>
		/// Whenever a T is created, before its Load: act on it (e.g. set what it read from the
		/// process it runs in). Not a step in the sequence.
		/// </summary>
		public static Step Created<T>(Action<T> act) where T : Form
			=> new Step { Name = typeof(T).Name, Matches = f => f is T, Act = f => act((T)f), AtCreation = true };

		/// <summary>The next window in front is a T: act on it.</summary>
		public static Step On<T>(Action<T> act) where T : Form
			=> new Step { Name = typeof(T).Name, Matches = f => f is T, Act = f => act((T)f) };

		/// <summary>The next window in front is a message box: keep its text, answer it.</summary>
		public static Step Answer(DialogResult answer = DialogResult.OK)
			=> new Step { Name = "MessageBox", Matches = IsMessageBox, Act = f => f.DialogResult = answer };

		/// <summary>
		/// Runs the program's entry point and the steps in order; returns the texts of the message
		/// boxes answered. Fails when a step's window does not come in time, when a message box comes
		/// where a form was expected, or when the program has not ended after the last step.
		/// </summary>
		public static List<string> Run(Assembly program, int timeoutSec, params Step[] steps)
		{
			lock (work)
				if (marshal == null)
					marshal = StartUiThread();
			var messages = new List<string>();
			Exception crash = null;
			var ended = new ManualResetEvent(false);
			// Mono's Application raises FormAdded when a form gets its window, before its Load.
			EventInfo formAdded = typeof(Application).GetEvent("FormAdded", BindingFlags.Static | BindingFlags.NonPublic);
			EventHandler created = (s, e) =>
			{
				foreach (Step step in steps.Where(x => x.AtCreation && x.Matches((Form)s)))
					step.Act((Form)s);
			};
			formAdded.GetAddMethod(true).Invoke(null, new object[] { created });
			var deadline = DateTime.UtcNow.AddSeconds(timeoutSec);
			try
			{
				work.Add(() =>
				{
					try { program.EntryPoint.Invoke(null, program.EntryPoint.GetParameters().Length == 0 ? null : new object[] { new string[0] }); }
					catch (Exception e) { crash = e; }
					finally { ended.Set(); }
				});
				foreach (Step step in steps.Where(x => !x.AtCreation))
				{
					while (true)
					{
						if (crash != null) throw new Exception("the program failed before step " + step.Name, crash);
						if (DateTime.UtcNow > deadline)
							throw new TimeoutException($"no {step.Name} in front; open: {OpenForms()}; messages: {string.Join(" | ", messages)}");
						Form front = (Form)marshal.Invoke(new Func<Form>(Front));
						if (front != null && step.Matches(front))
						{
							if (IsMessageBox(front))
								messages.Add((string)front.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(front));
							// BeginInvoke: the action may open a modal dialog that runs its own loop.
							marshal.BeginInvoke(new Action(() => step.Act(front)));
							Thread.Sleep(50);
							break;
						}
						if (front != null && IsMessageBox(front))
							throw new Exception($"message box where {step.Name} was expected: {front.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(front)}");
						Thread.Sleep(50);
					}
				}
				if (!ended.WaitOne(Math.Max(1000, (int)(deadline - DateTime.UtcNow).TotalMilliseconds)))
					throw new TimeoutException($"the program did not end; open: {OpenForms()}; messages: {string.Join(" | ", messages)}");
				if (crash != null) throw new Exception("the program failed", crash);
			}
			catch
			{
				// Leave nothing open for the next test.
				try { marshal.Invoke(new Action(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList()) f.Dispose(); Application.ExitThread(); })); } catch { }
				throw;
			}
			finally
			{
				formAdded.GetRemoveMethod(true).Invoke(null, new object[] { created });
			}
			return messages;
		}

		/// <summary>A private field of a form: its controls.</summary>
		public static T Get<T>(Form form, string field)
			=> (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

		public static void Set(Form form, string field, object value)
			=> form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, value);

		public static void Click(Form form, string button) => Get<Button>(form, button).PerformClick();

		/// <summary>The form in front: the last one opened that is shown and takes input.</summary>
		static Form Front()
		{
			Form last = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
			return last != null && last.Enabled && last.IsHandleCreated ? last : null;
		}

		static bool IsMessageBox(Form f) => f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm";

		static string OpenForms()
		{
			// Each form with the texts of its labels, e.g. a progress form's status.
			Func<Control, IEnumerable<string>> labels = null;
			labels = c => c.Controls.Cast<Control>().SelectMany(x => (x is Label && x.Text != "" ? new[] { x.Text } : new string[0]).Concat(labels(x)));
			try { return (string)marshal.Invoke(new Func<string>(() => string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " [" + string.Join(" / ", labels(f)) + "]")))); }
			catch (Exception e) { return e.Message; }
		}
	}
}
