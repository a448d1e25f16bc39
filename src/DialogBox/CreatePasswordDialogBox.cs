/*
 * Shows a create-password dialog and hands the entry to the waiting caller only once it is valid.
 * The constructor builds the rows through DialogLayout and keeps the error label, text box and
 * level box in fields, because the OK handler reads and updates them later.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace ATV32Protection.DialogBox
{
    /// <summary>
    /// Asks for a new password and its level. OK hands {password, level} on with
    /// ChangePasswordDialogBox.ModalResult.mrOk, only for a valid password; Cancel with mrCancel.
    /// </summary>
    public class CreatePasswordDialogBox : DeferredCloseDialogBox
    {
        private readonly TextBox passwordTextBox;
        private readonly ComboBox levelComboBox;
        private readonly Label errorLabel;

        public CreatePasswordDialogBox(string password, string level, ModalParam modalParam)
            : base(modalParam)
        {
            var table = DialogLayout.Table(this, "CreatePasswordDialogBox", Properties.Resources.TITLE_CREATE_PASSWORD);
            // Starts empty and spans both columns, so the first try shows no error.
            errorLabel = DialogLayout.Row(table, null, DialogLayout.Error(""));
            passwordTextBox = DialogLayout.Row(table, "Password", DialogLayout.Password("passwordTextBox", password));
            levelComboBox = DialogLayout.Row(table, "Level", DialogLayout.Levels(level));
            var okButton = DialogLayout.Button("okButton", "OK", OkClick);
            DialogLayout.Buttons(table, okButton, DialogLayout.Button("cancelButton", "Cancel",
                (sender, e) => Answer(ChangePasswordDialogBox.ModalResult.mrCancel, null)));
            AcceptButton = okButton;
        }

        private void OkClick(object sender, EventArgs e)
        {
            // An invalid entry leaves the dialog open with the error shown, so the user can edit
            // it and press OK again.
            if (!ATV32ProtectionUtilities.IsValidPassword(passwordTextBox.Text))
            {
                errorLabel.Text = Properties.Resources.pswValueNotValidError;
                return;
            }

            // The level is the selected string, Level1 or Level2. After this answer, the base
            // class ignores any further OK clicks.
            Answer(ChangePasswordDialogBox.ModalResult.mrOk,
                new object[] {passwordTextBox.Text, levelComboBox.SelectedItem});
        }
    }
}
