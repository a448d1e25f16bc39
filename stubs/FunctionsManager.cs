// Stand-in for the host framework's function manager: not the real host, only what the plug-in
// calls. Dialogs are the plug-in's own forms; messages and panels are plain message boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM.Architecture
{
    public interface IFunctionsProvider
    {
        object[] DisplayComplexDialogBox(string dialogBoxName, params object[] arguments);
        object[] DisplayComplexDialogBoxNoBorder(string panelName, params object[] arguments);
        void DisplayMessageDialogBox(MsgConf msgConf, List<string> messages);
    }

    public class FunctionsManagerBrick : IFunctionsProvider
    {
        private readonly Assembly plugIn;

        public FunctionsManagerBrick(Assembly plugIn)
        {
            this.plugIn = plugIn;
        }

        /// <summary>
        /// Makes the plug-in's form of that name with the arguments, shows it modally on the
        /// calling thread and hands back the object[] that the form leaves in its Tag, or null.
        /// </summary>
        public object[] DisplayComplexDialogBox(string dialogBoxName, params object[] arguments)
        {
            var type = plugIn.GetTypes().Single(t => t.Name == dialogBoxName && typeof(Form).IsAssignableFrom(t));
            using (var dialogBox = (Form) Activator.CreateInstance(type, arguments))
            {
                dialogBox.ShowDialog();
                return dialogBox.Tag as object[];
            }
        }

        public object[] DisplayComplexDialogBoxNoBorder(string panelName, params object[] arguments)
        {
            ShowMessage(string.Join(Environment.NewLine, arguments), panelName);
            return null;
        }

        public void DisplayMessageDialogBox(MsgConf msgConf, List<string> messages)
        {
            ShowMessage(string.Join(Environment.NewLine, messages), msgConf.Title);
        }

        /// <summary>
        /// Mono's Windows Forms races when windows of two threads take events at once, so a message
        /// that comes while a dialog of another thread is open is shown on that dialog's thread.
        /// </summary>
        private static void ShowMessage(string text, string caption)
        {
            var open = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
            if (open != null && open.InvokeRequired)
            {
                open.Invoke((MethodInvoker) (() => MessageBox.Show(text, caption)));
            }
            else
            {
                MessageBox.Show(text, caption);
            }
        }
    }
}
