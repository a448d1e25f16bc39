using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace ATV32Protection.DialogBox
{
    /// <summary>
    /// Asks for the current password, the new one twice and the level, under one line for each
    /// error of the last try. OK hands {errorMask, current, new, again, level} on with
    /// ModalResult.mrOk; Cancel with mrCancel. The service checks the entries.
    /// </summary>
    public class ChangePasswordDialogBox : DeferredCloseDialogBox
    {
        public enum ModalResult
        {
            mrOk,
            mrCancel
        }

        /// <summary>
        /// The line for bit 1, 2, 4 and 8 of the error mask.
        /// </summary>
        private static readonly string[] ErrorLines =
        {
            "The current password does not match the drive's.",
            "The current password is not valid.",
            "The new password is not valid.",
            "The two new passwords differ."
        };

        public ChangePasswordDialogBox(int errorMask, string currentPassword, string newPassword,
            string newPasswordAgain, string level, ModalParam modalParam)
            : base(modalParam)
        {
            var table = DialogLayout.Table(this, "ChangePasswordDialogBox", Properties.Resources.TITLE_CHANGE_PASSWORD);
            for (int bit = 0; bit < ErrorLines.Length; bit++)
            {
                if ((errorMask & (1 << bit)) != 0)
                {
                    DialogLayout.Row(table, null, DialogLayout.Error(ErrorLines[bit]));
                }
            }

            var currentTextBox = DialogLayout.Row(table, "Current password",
                DialogLayout.Password("currentPasswordTextBox", currentPassword));
            var newTextBox = DialogLayout.Row(table, "New password",
                DialogLayout.Password("newPasswordTextBox", newPassword));
            var againTextBox = DialogLayout.Row(table, "New password again",
                DialogLayout.Password("newPasswordAgainTextBox", newPasswordAgain));
            var levelComboBox = DialogLayout.Row(table, "Level", DialogLayout.Levels(level));
            var okButton = DialogLayout.Button("okButton", "OK", (sender, e) => Answer(ModalResult.mrOk,
                new object[]
                {
                    errorMask, currentTextBox.Text, newTextBox.Text, againTextBox.Text, levelComboBox.SelectedItem
                }));
            DialogLayout.Buttons(table, okButton,
                DialogLayout.Button("cancelButton", "Cancel", (sender, e) => Answer(ModalResult.mrCancel, null)));
            AcceptButton = okButton;
        }
    }
}
