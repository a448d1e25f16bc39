/*
 * Builds the password dialogs from shared pieces. Table turns the form into a fixed, centred,
 * self-sizing dialog that holds a two-column table. Each Row call then fills the next free cells,
 * so the order of the calls is the order on screen, with each caption beside its field. Password,
 * Levels, Error and Button only create controls, and Buttons adds the button row last.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ATV32Protection.DialogBox
{
    /// <summary>
    /// Lays the password dialogs out as rows of a caption and its field, over a row of buttons.
    /// </summary>
    internal static class DialogLayout
    {
        public static TableLayoutPanel Table(Form form, string name, string title)
        {
            form.Name = name;
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Two columns, so each captioned row takes one caption cell and one field cell.
            var table = new TableLayoutPanel {ColumnCount = 2, AutoSize = true, Padding = new Padding(8)};
            form.Controls.Add(table);
            return table;
        }

        /// <summary>
        /// A null caption lets the control take the whole row.
        /// </summary>
        public static T Row<T>(TableLayoutPanel table, string caption, T control) where T : Control
        {
            if (caption == null)
            {
                table.Controls.Add(control);
                // Spanning both cells keeps the next caption in the first column.
                table.SetColumnSpan(control, 2);
            }
            else
            {
                table.Controls.Add(new Label {Text = caption, AutoSize = true, Anchor = AnchorStyles.Left});
                table.Controls.Add(control);
            }

            return control;
        }

        public static TextBox Password(string name, string password)
        {
            return new TextBox {Name = name, Text = password, UseSystemPasswordChar = true, Width = 120};
        }

        /// <summary>
        /// Level1 is selected unless level is Level2.
        /// </summary>
        public static ComboBox Levels(string level)
        {
            var comboBox = new ComboBox {Name = "levelComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = 120};
            comboBox.Items.AddRange(new object[] {ATV32ProtectionManager.LEVEL1, ATV32ProtectionManager.LEVEL2});
            // Any other value, null included, selects Level1. The drop-down list allows no free
            // text, so SelectedItem is always one of these two strings.
            comboBox.SelectedItem = level == ATV32ProtectionManager.LEVEL2
                ? ATV32ProtectionManager.LEVEL2
                : ATV32ProtectionManager.LEVEL1;
            return comboBox;
        }

        public static Label Error(string text)
        {
            // The fixed maximum width with zero height makes a long error wrap onto more lines
            // instead of widening the dialog.
            return new Label {Text = text, AutoSize = true, ForeColor = Color.Red, MaximumSize = new Size(280, 0)};
        }

        public static Button Button(string name, string text, EventHandler click)
        {
            var button = new Button {Name = name, Text = text};
            button.Click += click;
            return button;
        }

        public static void Buttons(TableLayoutPanel table, params Button[] buttons)
        {
            var row = new FlowLayoutPanel {AutoSize = true, WrapContents = false, Anchor = AnchorStyles.Right};
            // The buttons appear left to right, in the order given, on one line.
            row.Controls.AddRange(buttons);
            // In the field column, which then widens to hold them all.
            Row(table, "", row);
        }
    }
}
