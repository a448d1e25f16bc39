/*
 * Creates a drive password in a single dialog pass. ShowDialogBox runs on a worker thread while
 * this thread waits for BeforeClosing. On OK, the entered code and level are written through
 * ATV32ProtectionManager, the level is also stored in the device protection parameter, and a
 * success or failure message is shown. CloseDialogBox is set and the thread joined on every path,
 * then the locking status is refreshed.
 */
using System;
using System.Threading;
using DD.FM;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations;
using UInt16 = System.UInt16;

namespace ATV32Protection
{
    public class ATV32ProtectionCreatePassword : FunctionService
    {
        #region identifiers

        public const string _FunctionModelId = "CreatePasswordService";
        public const string _ServiceId = "CreatePasswordService";
        private readonly ATV32ProtectionManager protectionManager;
        #endregion

        readonly DeviceBrick deviceBrick;
        string strPassword = "";
        /// <summary>
        /// These are the values shown when the dialog first opens; after an OK they hold the user's
        /// entries.
        /// </summary>
        string protectionLevel = "Level1";
        readonly FunctionsManagerBrick functionManager;

        private delegate int UnlockDel();

        public ATV32ProtectionCreatePassword(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            deviceBrick = (DeviceBrick) serviceOwner;
            functionManager =
                deviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>
                    ("ATV32#FunctionModule#FunctionModule.DD.UserFunctions");
            protectionManager = new ATV32ProtectionManager(deviceBrick);
        }

        protected override bool ExecuteFunction()
        {
            // Stays false for a null result, a non-OK result or a failed confirming write; only a
            // confirmed write returns true.
            bool res = false;
            var param = new DeferredCloseDialogBox.ModalParam(
                ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult.mrOk);
            //Show dialogBox
            var newThread = new Thread(ShowDialogBox);
            newThread.Start(param);
            //Wait event BeforeClosing
            param.BeforeClosing.WaitOne();

            if (param.Result != null)
            {
                // The result is compared with the ChangePasswordDialogBox modal values, the same
                // type used to build param.
                if ((ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult) param.Result ==
                    ATV32Protection.DialogBox.ChangePasswordDialogBox.ModalResult.mrOk)
                {
                    // Slot 0 holds the password text and slot 1 the level.
                    strPassword = (String) ((object[]) param.Param)[0];
                    protectionLevel = (String) ((object[]) param.Param)[1];
                    // The code is written twice, and only the second call's result decides the
                    // message and the return value.
                    protectionManager.WritePassword(strPassword, protectionLevel);
                    bool confirm = protectionManager.WritePassword(strPassword, protectionLevel);
                    var protectionLevelParam =
                        ElementPath.GetAttribute(
                            ATV32ProtectionUtilities.INFORMATION_PROVIDER_PATH + ATV32ProtectionUtilities.LEVEL_VALUE_PATH, kernel);
                    // The level attribute path is built by joining the information-provider path
                    // and the level path; if no attribute is found the level is not stored, and
                    // the write result alone still decides success.
                    if (protectionLevelParam != null)
                        protectionLevelParam.ChangeFromString(this, protectionLevel);

                    if (confirm)
                    {
                        var msgConf = new MsgConf(MsgIco.Ico_Confirmation,
                            MsgStyle.Style_Text,
                            MsgBt.Confirmation_Ok,
                            Properties.Resources.TITLE_CREATE_PASSWORD);
                        var msg = new System.Collections.Generic.List<string>
                                  {Properties.Resources.PASSWORD_CREATE_SUCCESS};
                        functionManager.DisplayMessageDialogBox(msgConf, msg);
                        res = true;
                    }
                    else
                    {
                        var msgConf = new MsgConf(MsgIco.Ico_Confirmation,
                            MsgStyle.Style_Text,
                            MsgBt.Confirmation_Ok,
                            Properties.Resources.TITLE_CREATE_PASSWORD);
                        var msg = new System.Collections.Generic.List<string>
                                  {Properties.Resources.PASSWORD_CREATE_FAILED};
                        functionManager.DisplayMessageDialogBox(msgConf, msg);
                        res = false;
                    }
                }
                else
                {
                    res = false;
                }
            }
            // Reached on every path, including a null result, so the dialog thread is released and
            // joined before the locking status is updated.
            param.CloseDialogBox.Set();
            newThread.Join();
            protectionManager.UpdateLockingStatus();

            return res;
        }

        private void ShowDialogBox(object param)
        {
            functionManager.DisplayComplexDialogBox
                    ("CreatePasswordDialogBox", strPassword, protectionLevel, param);
        }
    }
}
