using DD.SysDev.Device;
using Example;
using KernelInterfaces;
using Xunit;

namespace ATV32Protection.Tests
{
    public class UnlockTests
    {
        /// <summary>
        /// The actions go to Program.Unlock as int; the last test expects a string action to unlock
        /// nothing.
        /// </summary>
        private const int Upload = 1;
        private const int Download = 2;
        private const int Connect = 3;

        private static Step Enter(string dialogBox, string password, string button, string[] seen = null)
        {
            return new Step(dialogBox, form =>
            {
                // The labels are read before filling, so this step sees the previous attempt's
                // error.
                if (seen != null)
                    seen[0] = form.Texts();
                form.Fill("passwordTextBox", password);
                form.Press(button);
            });
        }

        private static object[] Unlock(DeviceBrick device, object action, params Step[] steps)
        {
            return User.Runs(() => Program.Unlock(device, action), steps);
        }

        [Fact]
        public void UnlockBeforeConnectTakesTheCodeAfterARefusedOne()
        {
            var drive = User.Drive("COD=1234", "KEY=5678");
            var device = Program.BuildDevice(drive, UserLevel.Standard);
            var seen = new string[1];

            // 1111 is refused and a new variant dialog opens showing "not valid", before 1234
            // opens COD.
            Assert.Equal(new object[] {true, false, false}, Unlock(device, Connect,
                Enter("EnterPasswordVariantDialogBox", "1111", "okButton"),
                Enter("EnterPasswordVariantDialogBox", "1234", "okButton", seen)));

            Assert.Contains("not valid", seen[0]);
            Assert.False(drive.IsLocked(User.Address("COD")));
            Assert.Equal("5678", User.Model(device, ATV32ProtectionUtilities._KEYPath));
        }

        [Fact]
        public void UnlockAsksNothingWhenTheDriveAllows()
        {
            // With ULR=0 an upload asks for nothing even though COD holds a code; a drive with no
            // code has nothing to open.
            var uploadWithUlr0 = User.Drive("COD=1234", "KEY=5678", "ULR=0");
            var noCode = User.Drive("KEY=5678");

            Assert.Equal(new object[] {true, false, false},
                Unlock(Program.BuildDevice(uploadWithUlr0, UserLevel.Standard), Upload));
            Assert.Equal(new object[] {true, false, false},
                Unlock(Program.BuildDevice(noCode, UserLevel.Standard), Connect));

            Assert.False(uploadWithUlr0.IsLocked(User.Address("COD")));
        }

        [Fact]
        public void UploadWithUlr1AsksForTheCodeOfCod2()
        {
            var drive = User.Drive("COD2=1234", "KEY=5678", "ULR=1");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            // An upload with ULR=1 asks through the plain dialog and takes COD2's code.
            Assert.Equal(new object[] {true, false, false}, Unlock(device, Upload,
                Enter("EnterPasswordDialogBox", "1234", "okButton")));

            Assert.False(drive.IsLocked(User.Address("COD2")));
        }

        [Fact]
        public void ContinueOpensTheDriveWithTheKeyAndGoesOnLocked()
        {
            var drive = User.Drive("COD=1234", "KEY=5678", "ULR=1");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            // Continue with an empty password sets the second flag and the model's flag for going
            // on locked.
            var result = Unlock(device, Connect, Enter("EnterPasswordVariantDialogBox", "", "continueButton"));

            Assert.Equal(true, result[1]);
            Assert.Equal("True", User.Model(device, Program.ContinueInLockedModePath));
        }

        [Fact]
        public void CancelOnDownloadLeavesTheDriveLockedAndTheKeyUnset()
        {
            var drive = User.Drive("COD=1234", "KEY=5678");
            var device = Program.BuildDevice(drive, UserLevel.Standard);

            // Even the right code, followed by Cancel, leaves COD locked and the model's KEY at 0.
            Assert.Equal(new object[] {false, false, true}, Unlock(device, Download,
                Enter("EnterPasswordDialogBox", "1234", "cancelButton")));

            Assert.True(drive.IsLocked(User.Address("COD")));
            Assert.Equal("0", User.Model(device, ATV32ProtectionUtilities._KEYPath));
        }

        [Fact]
        public void NoConnectionOrAnActionThatIsNoIntUnlocksNothing()
        {
            var drive = User.Drive("COD=1234", "KEY=5678");

            // Without a drive, a message comes, closed here, and nothing is unlocked; the action
            // given as the string "3" asks for nothing at all.
            Assert.Equal(new object[] {false, false, false},
                Unlock(Program.BuildDevice(null, UserLevel.Standard), Connect, new Step(null, form => form.Close())));
            Assert.Equal(new object[] {false, false, false},
                Unlock(Program.BuildDevice(drive, UserLevel.Standard), "3"));

            Assert.True(drive.IsLocked(User.Address("COD")));
        }
    }
}
