using System.Windows.Forms;

namespace ATV32Protection.DialogBox
{
    public enum DialogBoxResult
    {
        Continue,
        YesOrOK,
        CancelOrNo
    }

    /// <summary>
    /// Asks for the drive's password before connecting, under the error of the last try. Continue,
    /// offered when isUlr1, goes on with the drive locked. Leaves {DialogBoxResult, password} in
    /// Tag; the close box counts as Cancel.
    /// </summary>
    public class EnterPasswordVariantDialogBox : Form
    {
        private readonly TextBox passwordTextBox;

        public EnterPasswordVariantDialogBox(string errorText, string password, bool isUlr1)
        {
            var table = DialogLayout.Table(this, "EnterPasswordVariantDialogBox", "Enter password");
            DialogLayout.Row(table, null, DialogLayout.Error(errorText));
            passwordTextBox = DialogLayout.Row(table, "Password", DialogLayout.Password("passwordTextBox", password));
            Tag = new object[] {DialogBoxResult.CancelOrNo, password};
            var okButton = DialogLayout.Button("okButton", "OK", (sender, e) => Return(DialogBoxResult.YesOrOK));
            var continueButton = DialogLayout.Button("continueButton", "Continue",
                (sender, e) => Return(DialogBoxResult.Continue));
            continueButton.Visible = isUlr1;
            DialogLayout.Buttons(table, okButton, continueButton,
                DialogLayout.Button("cancelButton", "Cancel", (sender, e) => Close()));
            AcceptButton = okButton;
        }

        private void Return(DialogBoxResult result)
        {
            Tag = new object[] {result, passwordTextBox.Text};
            Close();
        }
    }
}
