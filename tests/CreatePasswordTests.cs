using DD.SysDev.Device;
using Example;
using KernelInterfaces;
using Xunit;

namespace ATV32Protection.Tests
{
    public class CreatePasswordTests
    {
        /// <summary>
        /// Connects the device, then returns the service's own bool result.
        /// </summary>
        private static bool Create(DeviceBrick device, params Step[] steps)
        {
            device.ProtocolsManager.Connect();
            return User.Runs(() => new ATV32ProtectionCreatePassword(device).Execute(), steps);
        }

        private static Step Enter(string password, string level)
        {
            return new Step("CreatePasswordDialogBox", form =>
            {
                form.Fill("passwordTextBox", password);
                form.Fill("levelComboBox", level);
                form.Press("okButton");
            });
        }

        [Fact]
        public void CreateWritesTheCodeAtTheChosenLevel()
        {
            var drive = User.Drive("COD=0");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            Assert.True(Create(device, Enter("1234", "Level2"), new Step(null, form => form.Close())));

            // Level2 puts the code into COD2 and leaves COD at 0.
            Assert.Equal(1234, drive[User.Address("COD2")]);
            Assert.Equal(0, drive[User.Address("COD")]);
            Assert.Equal("Level2", User.Model(device, ATV32ProtectionUtilities.LEVEL_VALUE_PATH));
            Assert.Equal("1234", User.Model(device, ATV32ProtectionUtilities._COD2Path));
        }

        [Fact]
        public void CreateFailsOnADriveLockedWithAnotherCode()
        {
            var drive = User.Drive("COD=5678");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            // COD holds 5678 and stays locked, so the drive refuses a write of 1234 and the
            // service reports failure; the model shows 1, the value a locked register reads.
            Assert.False(Create(device, Enter("1234", "Level1"), new Step(null, form => form.Close())));

            Assert.Equal(5678, drive[User.Address("COD")]);
            Assert.True(drive.IsLocked(User.Address("COD")));
            Assert.Equal("1", User.Model(device, ATV32ProtectionUtilities._CODPath));
        }

        [Fact]
        public void CreateRefusesAnInvalidPasswordAndCancelChangesNothing()
        {
            var drive = User.Drive("COD=0");
            var device = Program.BuildDevice(drive, UserLevel.Standard);
            string seen = null;

            // The error is read on the same dialog after OK, so an invalid password keeps it open;
            // with no further step, any message box after cancel would fail the run.
            Assert.False(Create(device, new Step("CreatePasswordDialogBox", form =>
            {
                form.Fill("passwordTextBox", "1");
                form.Press("okButton");
                seen = form.Texts();
                form.Press("cancelButton");
            })));

            Assert.Contains("not valid", seen);
            Assert.Equal(0, drive[User.Address("COD")]);
            Assert.Equal(0, drive[User.Address("COD2")]);
        }
    }
}
