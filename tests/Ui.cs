/*
 * Test support for code that must run on a UI thread. A static constructor starts one background
 * STA thread that runs queued actions in order. Run queues each test body there, blocks until it
 * ends, and rethrows any exception with its original stack. While a body runs, a WinForms timer
 * answers open message boxes and records their titles. Afterwards every open form is disposed so
 * later tests do not find earlier windows. The remaining helpers reach controls, fields and
 * private handlers through reflection and find key panels by their current labels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Booster.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Booster.Tests
{
    /// <summary>
    /// Runs every test body on one UI thread, answers message boxes by clicking their button as a
    /// user would, and reaches the keyboard's controls and private handlers.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Actions are consumed in the order they are added, and the UI thread waits while the
        /// queue is empty.
        /// </summary>
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        /// <summary>
        /// The titles of the message boxes answered so far in this process, in order.
        /// </summary>
        internal static readonly List<string> Notices = new List<string>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // A background thread does not keep the test process alive once the runner is done.
            thread.IsBackground = true;
            // WinForms controls expect to be created and used on a single-threaded apartment
            // thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        internal static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                queue.Add(() =>
                {
                    // The timer's ticks are delivered by the message loop, so they fire while a
                    // modal message box pumps messages inside the body.
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = 100;
                    timer.Tick += delegate { AnswerMessageBoxes(); };
                    timer.Start();
                    try
                    {
                        body();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        timer.Dispose();
                        // OpenForms is copied first because disposing a form removes it from that
                        // collection.
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            form.Dispose();
                        }
                        done.Set();
                    }
                });
                // error is written on the UI thread and read only after done is set, so the test
                // thread sees the final value.
                done.WaitOne();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private static void AnswerMessageBoxes()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                // A form whose type is declared inside MessageBox is taken to be a message box.
                if (form.GetType().DeclaringType == typeof(MessageBox))
                {
                    Notices.Add(form.Text);
                    form.Controls.OfType<Button>().First().PerformClick();
                }
            }
        }

        /// <summary>
        /// Shows a host form with a password box at (10, 10) and returns the box.
        /// </summary>
        internal static TextBox ShowHostWithBox()
        {
            Form host = new Form();
            TextBox box = new TextBox();
            box.Location = new Point(10, 10);
            host.Controls.Add(box);
            host.Show();
            return box;
        }

        internal static SoftKeyboardForm Keyboard()
        {
            return Application.OpenForms.OfType<SoftKeyboardForm>().SingleOrDefault();
        }

        internal static SplashForm CharWindow()
        {
            return Application.OpenForms.OfType<SplashForm>().SingleOrDefault();
        }

        internal static object Call(object target, string method, params object[] args)
        {
            // Only non-public instance methods are looked up, which is where the form's event
            // handlers live.
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // The inner exception is rethrown so a failing handler reports its own error and
                // stack rather than the reflection wrapper; the throw after it only ends the catch
                // block.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(target);
        }

        internal static T Control<T>(Form form, string name) where T : Control
        {
            // Nested controls are searched too, and Single fails unless exactly one control has
            // that name.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The key panels, in the order they were laid out, with the label each one holds now.
        /// </summary>
        internal static Panel[] Keys(SoftKeyboardForm keyboard)
        {
            // Key panels are told apart from other panels by a non-null Tag and keep their order
            // in Controls.
            return keyboard.Controls.OfType<Panel>().Where(p => p.Tag != null).ToArray();
        }

        internal static string Label(Panel key)
        {
            // The label is the field named Text on the panel's Tag object, read whether that field
            // is public or not.
            return Field<string>(key.Tag, "Text");
        }

        internal static Panel Key(SoftKeyboardForm keyboard, string label)
        {
            return Keys(keyboard).Single(p => Label(p) == label);
        }

        internal static void Click(SoftKeyboardForm keyboard, string label)
        {
            // A left click at (5, 5) inside the panel goes straight to the form's click handler.
            Call(keyboard, "Key_MouseClick", Key(keyboard, label), new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        internal static void Type(TextBox box, char keyChar)
        {
            // 0x0102 is WM_CHAR; reading Handle makes sure the box's window exists before the
            // message is built.
            object[] args = { Message.Create(box.Handle, 0x0102, (IntPtr)keyChar, IntPtr.Zero) };
            // WndProc is found on Control but invoked on the box, so TextBox's override handles
            // the character at once instead of it going through the message queue.
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, args);
        }
    }
}
