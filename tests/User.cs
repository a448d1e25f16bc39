using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DD.SysDev.Device;
using DriveStandIn;
using Example;

namespace ATV32Protection.Tests
{
    /// <summary>
    /// A step of the user: the form it waits for (a plug-in dialog by its name, or null for a
    /// message box) and what it does there, on the form's own thread.
    /// </summary>
    internal class Step
    {
        public Step(string formName, Action<Form> act)
        {
            FormName = formName;
            Act = act;
        }

        public string FormName { get; private set; }
        public Action<Form> Act { get; private set; }
    }

    /// <summary>
    /// Runs a service of the plug-in on the example's host and drive while a second thread acts on
    /// the forms it opens, as a user would.
    /// </summary>
    internal static class User
    {
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        public static Drive Drive(params string[] registers)
        {
            return Program.BuildDrive(registers);
        }

        public static uint Address(string register)
        {
            return Program.Registers.Single(r => r.Name == register).Address;
        }

        public static string Model(DeviceBrick device, string path)
        {
            return device.ParametersManager.GetAttribute(path).AsString();
        }

        /// <summary>
        /// Runs the service while the steps are taken in turn, each on a form that no step took
        /// before. A step whose form does not come, or a form that no step takes, fails the run
        /// after every open form is closed.
        /// </summary>
        public static T Runs<T>(Func<T> service, params Step[] steps)
        {
            var done = new ManualResetEventSlim();
            Exception failure = null;
            var user = new Thread(() =>
            {
                try
                {
                    var taken = new HashSet<Form>();
                    foreach (var step in steps)
                    {
                        var form = WaitFor(step.FormName, taken, done);
                        taken.Add(form);
                        form.Invoke(step.Act, form);
                    }

                    if (!done.Wait(Patience))
                        throw new TimeoutException("a form that no step takes stayed open");
                }
                catch (Exception e)
                {
                    failure = e;
                    foreach (var form in OpenForms())
                        form.BeginInvoke((MethodInvoker) form.Close);
                }
            });
            user.Start();
            T result = service();
            done.Set();
            user.Join();
            if (failure != null)
                throw new Exception("the user's steps failed", failure);
            return result;
        }

        public static void Fill(this Form form, string controlName, string text)
        {
            var control = form.Controls.Find(controlName, true).Single();
            var comboBox = control as ComboBox;
            if (comboBox != null)
                comboBox.SelectedItem = text;
            else
                control.Text = text;
        }

        public static void Press(this Form form, string buttonName)
        {
            ((Button) form.Controls.Find(buttonName, true).Single()).PerformClick();
        }

        /// <summary>
        /// The texts of the form's labels, one a line.
        /// </summary>
        public static string Texts(this Form form)
        {
            return string.Join("\n", Descendants(form).OfType<Label>().Select(label => label.Text));
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] {child}.Concat(Descendants(child)));
        }

        private static Form WaitFor(string formName, HashSet<Form> taken, ManualResetEventSlim done)
        {
            var deadline = DateTime.Now + Patience;
            while (DateTime.Now < deadline)
            {
                if (done.IsSet)
                    throw new InvalidOperationException("the service ended before " + (formName ?? "a message") + " came");
                var form = OpenForms().FirstOrDefault(f => !taken.Contains(f) && f.Visible && (formName == null
                    ? f.GetType().Assembly != typeof(ATV32ProtectionManager).Assembly
                    : f.Name == formName));
                if (form != null)
                    return form;
                Thread.Sleep(50);
            }

            throw new TimeoutException((formName ?? "a message") + " did not come");
        }

        private static Form[] OpenForms()
        {
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    // The collection changed while it was read; read it again.
                }
            }
        }
    }
}
