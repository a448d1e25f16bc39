/*
 * Runs the change-password function as a dialog loop. Each pass starts ShowDialogBox on a worker
 * thread and blocks until the dialog signals BeforeClosing. It then reads the entered values and
 * checks them against the code read from the drive through ATV32ProtectionManager, and only after
 * that sets CloseDialogBox and joins the thread. Failed checks set bits in errorMask, which goes
 * back to the next dialog along with the last entries, so the loop repeats until a write succeeds
 * or the dialog ends without OK. The locking status is refreshed once, after the loop.
 */
using System;
using System.Threading;
using DD.FM;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations;
using Convert = System.Convert;
using String = System.String;
using UInt16 = System.UInt16;

namespace ATV32Protection
{
    public class ATV32ProtectionChangePassword : FunctionService
    {
        #region identifiers

        public const string _FunctionModelId = "ChangePasswordService";
        public const string _ServiceId = "ChangePasswordService";

        #endregion

        readonly DeviceBrick deviceBrick;
        readonly ParametersManager.Architecture.IParametersManagerPort parameterManager;
        int errorMask; //Mask for all errors
        readonly FunctionsManagerBrick functionManager;
        /// <summary>
        /// These hold the last entries from the dialog and start empty, so the first dialog opens
        /// blank; ShowDialogBox passes them back so a rejected attempt reopens with what was typed.
        /// </summary>
        string currentPassword = "";
        string newPassword = "";
        string newPasswordAgain = "";
        string protectionLevel = "";
        readonly ATV32ProtectionManager protectionManager;

        public ATV32ProtectionChangePassword(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            deviceBrick = (DeviceBrick) serviceOwner;
            parameterManager = deviceBrick.ParametersManager;
            // Every dialog and message box in this service goes through this functions manager,
            // looked up once by element path.
            functionManager =
                deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>
                    ("ATV32#FunctionModule#FunctionModule.DD.UserFunctions");
            protectionManager = new ATV32ProtectionManager(deviceBrick);
        }


        protected override bool ExecuteFunction()
        {
            // res is also the loop flag: it stays false after any failed check or failed write,
            // and becomes true on a successful write or when the dialog closes without OK.
            bool res = false;
            errorMask = 0;
            var param = new DeferredCloseDialogBox.ModalParam(
                ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult.mrOk);
            do
            {
                //Show dialogBox
                var newThread = new Thread(ShowDialogBox);
                newThread.Start(param);
                //Wait event BeforeClosing
                param.BeforeClosing.WaitOne();
                // A null result is handled like any non-OK result: the else branch sets res true
                // and the loop ends with nothing written.
                if (param.Result != null &&
                    ((ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult) param.Result ==
                     ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult.mrOk))
                {
                    // Cleared on every OK pass so that bits from an earlier attempt do not reach
                    // the next dialog.
                    errorMask = 0;
                    // Slots 1 to 4 of the dialog's object array are read into the four fields;
                    // slot 0 is not read here.
                    currentPassword = (String) ((object[]) param.Param)[1];
                    newPassword = (String) ((object[]) param.Param)[2];
                    newPasswordAgain = (String) ((object[]) param.Param)[3];
                    protectionLevel = (String) ((object[]) param.Param)[4];

                    if (ATV32ProtectionUtilities.IsValidPassword(currentPassword))
                    {
                        // This conversion cannot throw, because IsValidPassword has already
                        // accepted the string as a number from 2 to 9999.
                        UInt16 passwordDialog = Convert.ToUInt16(currentPassword);
                        string protectionLevelReaded = "";
                        UInt16 devicePasswordReaded =
                            protectionManager.ReadPassword(ref protectionLevelReaded);

                        //If locked : need to pass passwrod
                        if (devicePasswordReaded == 1)
                        {
                            // The entered current password is written at the level just read, and
                            // the code is read again so the comparison below sees the value after
                            // this attempt; e.g. a drive reading 1 with 1234 entered passes only
                            // if the re-read returns 1234.
                            protectionManager.WritePassword(currentPassword, protectionLevelReaded);
                            devicePasswordReaded = protectionManager.ReadPassword(ref protectionLevelReaded);
                        }

                        if (devicePasswordReaded == passwordDialog)
                        {
                            if (newPassword == newPasswordAgain)
                            {
                                if (ATV32ProtectionUtilities.IsValidPassword(newPassword))
                                {
                                    // When the chosen level differs from the one read from the
                                    // drive, a 0 is first written at the old level, and the new
                                    // code is then written at the new one.
                                    if (protectionLevelReaded != protectionLevel)
                                    {
                                        res = protectionManager.WritePassword("0", protectionLevelReaded);
                                    }
                                    // Each write overwrites res, so only the last write decides
                                    // the message and the loop; after a failed write errorMask is
                                    // still 0 and the dialog reopens without error bits.
                                    res = protectionManager.WritePassword(newPassword, protectionLevel);
                                    res = protectionManager.WritePassword(newPassword, protectionLevel);

                                    if (res)
                                    {
                                        var msgConf = new MsgConf(MsgIco.Ico_Confirmation,
                                            MsgStyle.Style_Text,
                                            MsgBt.Confirmation_Ok,
                                            Properties.Resources.TITLE_CHANGE_PASSWORD);
                                        var msg = new System.Collections.Generic.List<string>
                                                  {Properties.Resources.PASSWORD_MODIFICATION_SUCCESS};
                                        functionManager.DisplayMessageDialogBox(msgConf, msg);
                                    }
                                    else
                                    {
                                        var msgConf = new MsgConf(MsgIco.Ico_Confirmation,
                                            MsgStyle.Style_Text,
                                            MsgBt.Confirmation_Ok,
                                            Properties.Resources.TITLE_CHANGE_PASSWORD);
                                        var msg = new System.Collections.Generic.List<string>
                                                  {Properties.Resources.PASSWORD_MODIFICATION_FAILED};
                                        functionManager.DisplayMessageDialogBox(msgConf, msg);
                                    }
                                }
                                else
                                {
                                    errorMask |= 4; //Password is not correct
                                }
                            }
                            else
                            {
                                errorMask |= 8;// New passwords mismatch
                            }
                        }
                        else
                        {
                            errorMask |= 1;//Current password wrong
                        }
                    }
                    else
                    {
                        errorMask |= 2;//Current password not correct
                    }
                }
                else
                {
                    res = true;
                }
                // Set only after all values are taken from param; the join waits for the dialog
                // thread to finish before the next pass starts a new one.
                param.CloseDialogBox.Set();
                newThread.Join();
            } while (res == false);
            protectionManager.UpdateLockingStatus();

            return res;
        }

        /// <summary>
        /// Runs on the worker thread and reads errorMask and the saved entries, which the loop sets
        /// before it starts this thread, so the dialog can show which check failed.
        /// </summary>
        private void ShowDialogBox(object param)
        {
            functionManager.DisplayComplexDialogBox
                    ("ChangePasswordDialogBox", errorMask, currentPassword, newPassword, newPasswordAgain,
                    protectionLevel, param);
        }
    }
}
