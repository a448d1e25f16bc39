using DD.SysDev.Device;
using Example;
using KernelInterfaces;
using Xunit;

namespace ATV32Protection.Tests
{
    public class ChangePasswordTests
    {
        /// <summary>
        /// Connects the device, then runs the service on this thread and returns its own bool
        /// result, which the tests assert.
        /// </summary>
        private static bool Change(DeviceBrick device, params Step[] steps)
        {
            device.ProtocolsManager.Connect();
            return User.Runs(() => new ATV32ProtectionChangePassword(device).Execute(), steps);
        }

        /// <summary>
        /// seen[0] gets the dialog's label texts as the step finds it.
        /// </summary>
        private static Step Enter(string current, string newPassword, string again, string level, string[] seen = null)
        {
            return new Step("ChangePasswordDialogBox", form =>
            {
                // The labels are read before filling, so this step sees the error left by the
                // previous attempt, because each failed attempt opens a new dialog.
                if (seen != null)
                    seen[0] = form.Texts();
                form.Fill("currentPasswordTextBox", current);
                form.Fill("newPasswordTextBox", newPassword);
                form.Fill("newPasswordAgainTextBox", again);
                form.Fill("levelComboBox", level);
                form.Press("okButton");
            });
        }

        [Fact]
        public void ChangeUnlocksTheDriveAndReplacesTheCode()
        {
            var drive = User.Drive("COD=1234");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            // The closing null step takes the message box that follows success; without it the run
            // would time out.
            Assert.True(Change(device, Enter("1234", "4321", "4321", "Level1"), new Step(null, form => form.Close())));

            Assert.Equal(4321, drive[User.Address("COD")]);
            // An opened code register reads its code, so the model shows 4321 rather than 1.
            Assert.Equal("4321", User.Model(device, ATV32ProtectionUtilities._CODPath));
        }

        [Fact]
        public void ChangeToTheOtherLevelClearsTheOldRegister()
        {
            var drive = User.Drive("COD=1234");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            Assert.True(Change(device, Enter("1234", "4321", "4321", "Level2"), new Step(null, form => form.Close())));

            // Level2 moves the code: COD is written 0, which clears it, and COD2 takes 4321.
            Assert.Equal(0, drive[User.Address("COD")]);
            Assert.Equal(4321, drive[User.Address("COD2")]);
        }

        [Fact]
        public void ChangeReopensWithEachErrorUntilCancel()
        {
            var drive = User.Drive("COD=1234");
            var device = Program.BuildDevice(drive, UserLevel.Standard);
            string[] afterWrongCurrent = new string[1], afterInvalidCurrent = new string[1],
                afterDiffering = new string[1], afterInvalidNew = new string[1];

            // Each attempt's error is read by the next step: 1111 is well formed but wrong, "ab"
            // is malformed, 4321 and 4322 differ, and "ab" is a malformed new password; the
            // service still returns true after cancel.
            Assert.True(Change(device,
                Enter("1111", "4321", "4321", "Level1"),
                Enter("ab", "4321", "4321", "Level1", afterWrongCurrent),
                Enter("1234", "4321", "4322", "Level1", afterInvalidCurrent),
                Enter("1234", "ab", "ab", "Level1", afterDiffering),
                new Step("ChangePasswordDialogBox", form =>
                {
                    afterInvalidNew[0] = form.Texts();
                    form.Press("cancelButton");
                })));

            Assert.Contains("does not match", afterWrongCurrent[0]);
            Assert.Contains("current password is not valid", afterInvalidCurrent[0]);
            Assert.Contains("differ", afterDiffering[0]);
            // With the current code right, only the mismatch of the new passwords is reported.
            Assert.DoesNotContain("does not match", afterDiffering[0]);
            Assert.Contains("new password is not valid", afterInvalidNew[0]);
            // No attempt succeeded, so the code stays untouched.
            Assert.Equal(1234, drive[User.Address("COD")]);
        }
    }
}
