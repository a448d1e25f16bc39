using System.Windows.Forms;

namespace ATV32Protection.DialogBox
{
    /// <summary>
    /// Asks for the drive's password under the error of the last try. Leaves
    /// {GUILibraryInterfaces.DialogBox.DialogBoxResult, password} in Tag: YesOrOK for OK,
    /// CancelOrNo for Cancel or the close box.
    /// </summary>
    public class EnterPasswordDialogBox : Form
    {
        public EnterPasswordDialogBox(string errorText, string password)
        {
            var table = DialogLayout.Table(this, "EnterPasswordDialogBox", "Enter password");
            DialogLayout.Row(table, null, DialogLayout.Error(errorText));
            var passwordTextBox = DialogLayout.Row(table, "Password", DialogLayout.Password("passwordTextBox", password));
            Tag = new object[] {GUILibraryInterfaces.DialogBox.DialogBoxResult.CancelOrNo, password};
            var okButton = DialogLayout.Button("okButton", "OK", (sender, e) =>
            {
                Tag = new object[] {GUILibraryInterfaces.DialogBox.DialogBoxResult.YesOrOK, passwordTextBox.Text};
                Close();
            });
            DialogLayout.Buttons(table, okButton, DialogLayout.Button("cancelButton", "Cancel", (sender, e) => Close()));
            AcceptButton = okButton;
        }
    }
}
