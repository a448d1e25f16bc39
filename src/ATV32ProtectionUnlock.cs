/*
 * Unlocks a password-protected drive for the upload, download or connect action selected by the
 * panel id given to DoExecute. It connects through the root device's protocols manager, holds the
 * protocol lock, and reads the COD, COD2 and KEY registers as two-byte big-endian objects,
 * treating a reading of 1 as locked. While locked, it shows a password dialog, writes entered
 * codes and re-reads them with ReadPassword. ReadPassword also saves the codes to
 * Settings.Default, which WritePasswordOnLine uses to pick the register to write. A finally block
 * releases the lock and closes the link, and the caller gets three flags: unlocked, continue
 * offline and cancelled.
 */
using System;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using KernelInterfaces;
using KernelInterfaces.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ATV32Protection
{
    class ATV32ProtectionUnlock : SynchronousService
    {
        private readonly DeviceBrick deviceBrick;
        private readonly DeviceBrick systemDevice;
        private readonly IParametersManagerPort parameterManager;
        private readonly IFunctionsProvider functionManager;
        /// <summary>
        /// Set true only by IOCConnect on a successful connect and cleared in DoExecute's finally
        /// block; it decides whether the lock is released and the link closed.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Holds the last code ReadPassword took from COD or COD2, or 0 when both read 0; DoExecute
        /// loops while it is 1 and treats values above 1 as a passed password.
        /// </summary>
        private ushort readPassword;
        /// <summary>
        /// Holds the last non-zero value read from KEY; a zero reading leaves the previous value
        /// unchanged.
        /// </summary>
        private ushort keyValue;
        /// <summary>
        /// These values match the int panel id passed as DoExecute's first argument; any other id
        /// takes the switch's default branch.
        /// </summary>
        private enum CurrentAction
        {
            Upload = 1,
            Download = 2,
            Connect = 3,
            UnKnown = 4
        } ;

        /// <summary>
        /// Compared with the value read from the ULR register.
        /// </summary>
        private enum ULRValue
        {
            ULR0 = 0,
            ULR1 = 1
        } ;

        private delegate int UnlockDel(string panelId);
        public const string _CODPath = "MDL#DeviceParameters|CFG#RAM|PRM#COD|ATB#Value";
        public const string _COD2Path = "MDL#DeviceParameters|CFG#RAM|PRM#COD2|ATB#Value";
        public const string _KEYPath = "MDL#DeviceParameters|CFG#RAM|PRM#KEY|ATB#Value";
        public const string _CODPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#COD|ATB#mbAddress";
        public const string _COD2PathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#COD2|ATB#mbAddress";
        public const string _KEYPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#KEY|ATB#mbAddress";
        public const string _ULRPathAdress = "MDL#DeviceParameters|CFG#RAM|PRM#ULR|ATB#mbAddress";

        public const string _ContinueInLockedModeAttrPath =
            "MDL#DeviceParameters|CFG#DeviceProtection|PRM#DeviceProtectionPrm|ATB#ContinueInLockedMode";

        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";
        private const string SERVICE_ID = "ATV32ProtectionUnlock";
        private const string ACTION_ID = "ProtectionUnlock";
        private const string _ReadObjectCommunicationServiceId = "IocReadObject";
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        /// <summary>
        /// The register addresses are parsed at the start of each DoExecute call; _parameterAddress
        /// is the register WritePasswordOnLine chose last.
        /// </summary>
        public uint _CODParameterAddress;
        public uint _COD2ParameterAddress;
        public uint _KEYParameterAddress;
        public uint _parameterAddress;
        public uint _ULRParameterAddress;
        public UInt16MixedAttribute parameterCODAttribute;
        public UInt16MixedAttribute parameterCOD2Attribute;
        public UInt16Attribute parameterKEYAttribute;
        /// <summary>
        /// Each read or write moves one object of two bytes, which ConvertToInt and the byte
        /// splitters below combine and split.
        /// </summary>
        private const byte _NbObject = 1;
        private const byte _TotalObjectsSize = 2;
        public const byte _DestinationAddress = 1;
        public const byte _PortId = 0;
        private const string _ErrorMsgCanNotConnectToDevice = "{0}-{1} : can not connect to the device";
        private const string _ErrorMsgCanNotWriteToDevice = "{0}-{1} : can not write to the device";
        private const string _ModuleNameProtectionsOnline = "ATV32Protections";

        private const string currentUCPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
        protected IAttribute currentUCAttribute;

        private const string CONNECT_FROM_OFFLINE_PROJECT = "SoMove::Device::ConnectToDevice";
        private const string CONNECT_FROM_HOME_PAGE = "SoMove:\\Common\\CreateProjectOnlineAction";
        private const string LOAD_FROM_DEVICE = "SoMove::Device::LoadValuesFromDevice";
        private const string LOADFROM_DEVICE_FROM_HOMEPAGE = "SoMoveLite:\\LoadFromDeviceCreateProjectAction";
        private const string STORE_TO_DEVICE = "SoMove::Device::StoreValuesToDevice";
        private const string STORETODEVICE_FROM_HOMEPAGE = "SoMoveLite:\\StoreToDeviceFromProjectAction";
        private TransferRights transferRights;
        private ATV32ProtectionManager protectionManager;

        public ATV32ProtectionUnlock(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick) serviceOwner;
            // Link access and extra-data parameters come from the root device, not from the device
            // that owns this service.
            systemDevice = (DeviceBrick) GetRootDevice(deviceBrick);
            functionManager = deviceBrick.functionManager;
            parameterManager = deviceBrick.ParametersManager;
            transferRights = new TransferRights();
            protectionManager = new ATV32ProtectionManager(deviceBrick);
            connected = false;

            // Without a root device, currentUCAttribute stays null.
            if (systemDevice != null)
            {
                currentUCAttribute = (IAttribute) systemDevice.ExtraDataParametersManager.GetElement(currentUCPath);
            }
        }

        /// <summary>
        /// Follows ParentDevice links until it reaches a device whose parent is null or itself; a
        /// device with no parent returns itself.
        /// </summary>
        protected IDeviceBrick GetRootDevice(DeviceBrick _deviceBrick)
        {
            IDeviceBrick searchedRootDevice = _deviceBrick;
            while ((searchedRootDevice.ParentDevice != null) && (searchedRootDevice.ParentDevice != searchedRootDevice))
                searchedRootDevice = searchedRootDevice.ParentDevice;

            return searchedRootDevice;
        }


        protected override object[] DoExecute(params object[] arguments)
        {
            // isRecovery has three states: null if the password was never read, true while the
            // locked loop runs, and false when the loop was skipped or left through a recovery
            // branch.
            bool? isRecovery = null;
            bool isPasswordUnlocked = false;
            string strPassword = string.Empty;
            string newPassword = null;
            bool isContinueOffline = false;
            bool isCancel = false;
            int panelId = 0;

            DialogBoxResult? res = null;
            DialogBox.DialogBoxResult? variantRes = null;

            var codAddressAttribute = (UInt16Attribute)
                                    parameterManager.GetAttribute(_CODPathAdress);
            var cod2AddressAttribute = (UInt16Attribute)
                                     parameterManager.GetAttribute(_COD2PathAdress);
            var keyAddressAttribute = (UInt16Attribute)
                                   parameterManager.GetAttribute(_KEYPathAdress);
            var ulrAddressAttribute = (UInt16Attribute)
                                   parameterManager.GetAttribute(_ULRPathAdress);

            // ushort.Parse throws if an address attribute is not a plain number from 0 to 65535;
            // this runs before the argument check, so it can fail even a call with no panel id.
            _CODParameterAddress = ushort.Parse(codAddressAttribute.AsString());
            _COD2ParameterAddress = ushort.Parse(cod2AddressAttribute.AsString());
            _KEYParameterAddress = ushort.Parse(keyAddressAttribute.AsString());
            _ULRParameterAddress = ushort.Parse(ulrAddressAttribute.AsString());

            // Without a boxed int as the first argument, the service returns all three flags false
            // and never connects.
            if (arguments != null && arguments.Length > 0 && (arguments[0] is int))
            {
                panelId = (int) arguments[0];
            }
            else
            {
                return new object[] {isPasswordUnlocked, isContinueOffline, isCancel};
            }
            try
            {
                // A failed connect does not throw here; it leaves connected false and leads to the
                // error panel below.
                IOCConnect();
                if (connected)
                {
                    // Held for the whole exchange and released in the finally block; ReadPassword
                    // and WritePasswordOnLine also call LockProtocol and ReleaseProtocolLock
                    // around their own accesses.
                    systemDevice.ProtocolsManager.LockProtocol();
                    // If ReadPassword fails, the dialog loop is skipped, but the KEY restore below
                    // still runs.
                    if (ReadPassword())
                    {
                        string state = currentUCAttribute.AsString();
                        // If the drive reports no password (0) or is already open (its code),
                        // the loop is skipped, isRecovery stays false and the result is unlocked.
                        // If ReadPassword fails, isRecovery stays null and the result is locked.
                        isRecovery = false;
                        // The loop condition ends the loop as soon as either dialog last returned
                        // CancelOrNo, even though readPassword is still 1.
                        while ((readPassword == 1)
                               && !((res != null) && (res == DialogBoxResult.CancelOrNo))
                               && !((variantRes != null) && (variantRes == DialogBox.DialogBoxResult.CancelOrNo)))
                        {
                            // Set on every pass, so only the branches that reset it to false can
                            // give an unlocked result without a code above 1.
                            isRecovery = true;
                            object[] @params;
                            switch (panelId)
                            {
                                case (int) CurrentAction.Upload:
                                case (int) CurrentAction.Download:
                                    if (panelId == (int) CurrentAction.Upload)
                                    {
                                        // For an upload the transfer right is read first; with ULR
                                        // at ULR0 the KEY value is written as the password and no
                                        // dialog is shown.
                                        transferRights = protectionManager.ReadTransferRightsOnline();
                                        if (transferRights.ULR == (int) ULRValue.ULR0)
                                        {
                                            if (ReadPasswordFromKeyParameter())
                                            {
                                                WritePassword(keyValue.ToString(CultureInfo.CurrentCulture));
                                                isRecovery = false;
                                            }
                                            else
                                            {
                                                isRecovery = false;
                                            }

                                            // This break leaves only the switch; readPassword is
                                            // not re-read, and with isRecovery false the check
                                            // after the switch ends the loop, which the final
                                            // check reports as unlocked.
                                            break;
                                        }
                                    }
                                    // Download, and an upload with another ULR value, show the
                                    // standard dialog; strPassword carries the error text from the
                                    // previous pass and is empty on the first.
                                    @params = functionManager.DisplayComplexDialogBox("EnterPasswordDialogBox", strPassword, newPassword);
                                    res = (DialogBoxResult?) @params[0];
                                    if ((res != null) && (res == DialogBoxResult.YesOrOK))
                                    {
                                        newPassword = (string) @params[1];

                                        // An invalid entry is not written, so readPassword stays 1
                                        // and the dialog reappears with the error text.
                                        if (IsValidPassword(newPassword))
                                        {
                                            WritePassword(newPassword);
                                            ReadPassword();
                                        }
                                        else
                                        {
                                            strPassword = Properties.Resources.pswValueNotValidError;
                                        }

                                        // A valid code the drive does not accept also leaves
                                        // readPassword at 1, so the same error text appears on the
                                        // next pass.
                                        if (readPassword == 1)
                                        {
                                            strPassword = Properties.Resources.pswValueNotValidError;
                                        }
                                    }
                                    else if ((res != null) && (res == DialogBoxResult.CancelOrNo))
                                    {
                                        isCancel = true;
                                    }

                                    break;
                                case (int) CurrentAction.Connect:
                                    // isUlr1 is true for an Expert user without any read;
                                    // otherwise it is true only when ULR reads 1, and a failed ULR
                                    // read returns 0, which gives false.
                                    bool isUlr1 = (kernel.UserLevel.Equals(UserLevel.Expert) ||
                                                   (int) ULRValue.ULR1 == ReadUploadTransferRights());

                                    @params = functionManager.DisplayComplexDialogBox("EnterPasswordVariantDialogBox",
                                        strPassword, newPassword, isUlr1);
                                    variantRes = (DialogBox.DialogBoxResult?) @params[0];
                                    // Continue writes the KEY value as the password; if the drive
                                    // then reads a code above 1, the loop ends, continue-offline
                                    // is reported and the ContinueInLockedMode attribute is set
                                    // true.
                                    if ((variantRes != null) && (variantRes == DialogBox.DialogBoxResult.Continue))
                                    {
                                        if (ReadPasswordFromKeyParameter())
                                        {
                                            WritePassword(keyValue.ToString(CultureInfo.CurrentCulture));
                                            ReadPassword();
                                            if (readPassword > 1)
                                            {
                                                isContinueOffline = true;
                                                parameterManager.GetAttribute(_ContinueInLockedModeAttrPath).ChangeFrom(
                                                    this, true);
                                            }
                                        }
                                        else
                                        {
                                            // A failed KEY read ends the loop through isRecovery
                                            // false, which the final check counts as unlocked.
                                            isRecovery = false;
                                        }
                                    }
                                    else if ((variantRes != null) && (variantRes == DialogBox.DialogBoxResult.YesOrOK))
                                    {
                                        newPassword = (string) @params[1];

                                        if (IsValidPassword(newPassword))
                                        {
                                            WritePassword(newPassword);
                                            ReadPassword();
                                        }
                                        else
                                        {
                                            strPassword = Properties.Resources.pswValueNotValidError;
                                        }

                                        if (readPassword == 1)
                                        {
                                            strPassword = Properties.Resources.pswValueNotValidError;
                                        }
                                    }
                                    else if ((variantRes != null) && (variantRes == DialogBox.DialogBoxResult.CancelOrNo))
                                    {
                                        isCancel = true;
                                    }

                                    break;
                                default:
                                    // An unknown panel id sets readPassword to 0, which ends the
                                    // loop with isRecovery true, so the final result is locked.
                                    readPassword = 0;
                                    break;
                            }

                            // Any code other than 1 ends the loop: above 1 counts as unlocked when
                            // isRecovery is true, and 0 does not.
                            if (readPassword != 1)
                            {
                                break;
                            }

                            if ((isRecovery != null) && (!((bool) isRecovery)))
                            {
                                break;
                            }
                        }
                    }

                    // Except for a download, the saved KEY value is written into the KEY parameter
                    // of the parameter manager whenever the saved COD or COD2 code is above 0.
                    if (panelId != (int) CurrentAction.Download)
                    {
                        if (Settings.Default.COD > 0)
                        {
                            parameterKEYAttribute =
                                (UInt16Attribute) parameterManager.GetAttribute(_KEYPath);
                            parameterKEYAttribute.ChangeFrom(this, Settings.Default.KEY);
                        }

                        if (Settings.Default.COD2 > 0)
                        {
                            parameterKEYAttribute =
                                (UInt16Attribute) parameterManager.GetAttribute(_KEYPath);
                            parameterKEYAttribute.ChangeFrom(this, Settings.Default.KEY);
                        }
                    }
                }
                else
                {
                    if (functionManager != null)
                    {
                        // Shown only when the connection failed; all three flags then stay false.
                        functionManager.DisplayComplexDialogBoxNoBorder("ErrorMessageDisplayPanel", "Error1001");
                    }
                }
            }
            finally
            {
                // Runs even if a dialog or a read throws, so the lock taken above is released and
                // the link closed.
                if (connected)
                {
                    systemDevice.ProtocolsManager.ReleaseProtocolLock();
                    systemDevice.ProtocolsManager.Disconnect();
                    connected = false;
                }
            }

            // Example: the drive reads 1, the user enters a password and the drive then reads
            // 1234, so the result is unlocked. If the drive reads 0 or its code, the loop is skipped
            // with isRecovery false, which is also unlocked.
            if ((((isRecovery != null) && ((bool) isRecovery)) && readPassword > 1)
                ||
                (((isRecovery != null) && !((bool) isRecovery))))
            {
                isPasswordUnlocked = true;
            }

            return new object[] {isPasswordUnlocked, isContinueOffline, isCancel};
        }

        private void SaveOldCOD(ushort CODValue)
        {
            //save COD value for restore after
            ((UInt16Attribute) systemDevice.extraDataParametersManager.GetAttribute(
                "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value"))
                .ChangeFromString(this, CODValue.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Reads ULR as one two-byte object; a null reply, a reply without exactly two elements or
        /// a false first element returns 0.
        /// </summary>
        private int ReadUploadTransferRights()
        {
            int value = 0;
            var output = systemDevice.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId,
                _ULRParameterAddress,
                _NbObject,
                _TotalObjectsSize,
                _DestinationAddress,
                _PortId,
                ACTION_ID
                );

            if ((output == null) || (output.Length != 2) || ((bool) output[0] == false))
            {
            }
            else
            {
                var buffer = (byte[]) output[1];
                value = ConvertToInt(buffer);
            }

            return value;
        }

        private bool ReadPassword()
        {
            ushort pswValue = 0;
            ushort pswValue2 = 0;
            bool res = false;

            // If the lock is refused, nothing is read and false is returned.
            if (systemDevice.protocolsManager.LockProtocol())
            {
                try
                {
                    object[] output;

                    output = systemDevice.ProtocolsManager.ExecuteCommunicationService(
                        _ReadObjectCommunicationServiceId,
                        _CODParameterAddress,
                        _NbObject,
                        _TotalObjectsSize, _DestinationAddress, _PortId, ACTION_ID
                        );

                    // KEY is read before the COD reply is used; if that read fails, the method
                    // returns false and leaves readPassword and the settings unchanged.
                    res = ReadPasswordFromKeyParameter();

                    if (res)
                    {
                        // A failed COD read leaves pswValue at 0, so COD2 is tried next.
                        if ((output == null) || (output.Length != 2) || ((bool) output[0] == false))
                        {
                            res = false;
                        }
                        else
                        {
                            res = true;
                            var buffer = (byte[]) output[1];
                            // For example, reply bytes 0x04 and 0xD2 give 1234.
                            pswValue = (ushort) ConvertToInt(buffer);
                        }

                        // A COD code is saved with COD2 cleared and the current keyValue, so
                        // WritePasswordOnLine will target COD.
                        if (pswValue > 0)
                        {
                            readPassword = pswValue;
                            Settings.Default.COD = pswValue;
                            Settings.Default.COD2 = 0;
                            Settings.Default.KEY = keyValue;
                            Settings.Default.Save();

                            return res;
                        }

                        output = systemDevice.ProtocolsManager.ExecuteCommunicationService(
                            _ReadObjectCommunicationServiceId,
                            _COD2ParameterAddress,
                            _NbObject,
                            _TotalObjectsSize, _DestinationAddress, _PortId, ACTION_ID
                            );

                        if ((output == null) || (output.Length != 2) || ((bool) output[0] == false))
                        {
                            res = false;
                        }
                        else
                        {
                            res = true;
                            var buffer = (byte[]) output[1];
                            pswValue2 = (ushort) ConvertToInt(buffer);
                        }

                        // Likewise, a COD2 code clears the saved COD, so later writes target COD2.
                        if (pswValue2 > 0)
                        {
                            readPassword = pswValue2;
                            Settings.Default.COD2 = pswValue2;
                            Settings.Default.COD = 0;
                            Settings.Default.KEY = keyValue;
                            Settings.Default.Save();

                            return res;
                        }

                        pswValue2 = 0;

                        // This is always true here; readPassword and all saved values, KEY
                        // included, become 0, and res reflects the COD2 read.
                        if (pswValue == 0 && pswValue2 == 0)
                        {
                            readPassword = pswValue;
                            Settings.Default.COD = pswValue;
                            Settings.Default.COD2 = pswValue;
                            Settings.Default.KEY = pswValue;
                            Settings.Default.Save();

                            return res;
                        }
                    }
                }
                finally
                {
                    // Released on every exit, including the early returns above.
                    systemDevice.protocolsManager.ReleaseProtocolLock();
                }
            }

            return res;
        }

        /// <summary>
        /// isDone only says whether the reply was well formed and flagged successful; keyValue
        /// changes only for a non-zero reading.
        /// </summary>
        private bool ReadPasswordFromKeyParameter()
        {
            bool isDone;
            ushort pswValue = 0;

            var output = systemDevice.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId,
                _KEYParameterAddress,
                _NbObject,
                _TotalObjectsSize, _DestinationAddress, _PortId, ACTION_ID
                );

            if ((output == null) || (output.Length != 2) || ((bool) output[0] == false))
            {
                isDone = false;
            }
            else
            {
                isDone = true;
                var buffer = (byte[]) output[1];
                pswValue = (ushort) ConvertToInt(buffer);
            }

            if (pswValue > 0)
            {
                keyValue = pswValue;
            }

            return isDone;
        }

        /// <summary>
        /// Returns false without writing when the string fails IsValidPassword, e.g. "1" or "12a".
        /// </summary>
        public bool WritePassword(string password)
        {
            bool res = false;
            if (IsValidPassword(password))
            {
                ushort passwordValue = Convert.ToUInt16(password);
                res = WritePasswordOnLine(passwordValue);
            }

            return res;
        }

        /// <summary>
        /// The code is sent high byte first: 1234 becomes 0x04 then 0xD2.
        /// </summary>
        private bool WritePasswordOnLine(ushort Password)
        {
            bool result = false;

            byte mostSignificantByte;
            byte leastSignificantByte;

            mostSignificantByte = GetMostSignificantByte(Password);
            leastSignificantByte = GetLeastSignificantByte(Password);

            // The target follows the codes saved by ReadPassword: COD when its saved code is above
            // 0, else COD2; with both 0 the previous _parameterAddress is reused, which is 0 on a
            // new instance.
            if (Settings.Default.COD > 0)
            {
                _parameterAddress = _CODParameterAddress;
            }
            else if (Settings.Default.COD2 > 0)
            {
                _parameterAddress = _COD2ParameterAddress;
            }

            if (systemDevice.protocolsManager.LockProtocol())
            {
                try
                {
                    var output = systemDevice.ProtocolsManager.ExecuteCommunicationService(
                        _WriteObjectCommunicationServiceId,
                        _parameterAddress,
                        _NbObject,
                        new[] {mostSignificantByte, leastSignificantByte},
                        _DestinationAddress,
                        _PortId,
                        ACTION_ID
                        );

                    // The result is true only for a two-element reply whose first element is true.
                    if ((output != null) && (output.Length == 2) && ((bool) output[0]))
                    {
                        result = (bool) output[0];
                    }
                }
                finally
                {
                    systemDevice.protocolsManager.ReleaseProtocolLock();
                }
            }

            return result;
        }


        /// <summary>
        /// On success, returns the remote address byte from the reply and sets connected; any other
        /// reply returns 0 and leaves connected unchanged.
        /// </summary>
        public byte IOCConnect()
        {
            byte remoteAddress = 0;

            var output = systemDevice.ProtocolsManager.Connect();
            if ((output != null) && (output.Length > 1))
            {
                if ((bool) output[0])
                {
                    remoteAddress = (byte) output[1];
                    connected = true;
                }
            }
            else
                remoteAddress = 0;

            return remoteAddress;
        }

        /// <summary>
        /// Big-endian, using only the first two bytes, so the array needs at least two: {0x27,
        /// 0x0F} gives 9999.
        /// </summary>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            byte mostSignificantByte = inTwoBytePassword[0];
            int leastSignificantByte = inTwoBytePassword[1];
            return (mostSignificantByte << 8) + leastSignificantByte;
        }

        /// <summary>
        /// For example, 1234 (0x04D2) gives 0xD2.
        /// </summary>
        private byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte) (code & 0xff);
        }

        /// <summary>
        /// For example, 1234 (0x04D2) gives 0x04.
        /// </summary>
        private byte GetMostSignificantByte(UInt16 code)
        {
            return (byte) ((code >> 8) & 0xff);
        }

        /// <summary>
        /// Try to convert password to UInt16 and chek if it is between 2 and 9999
        /// </summary>
        /// <param name="password">string password to be tested</param>
        /// <returns>true if and only if password belongs to the intervall [2, 9999]</returns>
        public static bool IsValidPassword(string password)
        {
            bool isValidPassword = true;
            if (string.IsNullOrEmpty(password) || (password.Length > 4))
            {
                isValidPassword = false;
            }
            else
            {
                // Only the ASCII digits 0 to 9 pass, so signs, spaces and any other characters are
                // rejected.
                for (int i = 0; i < password.Length; i++)
                {
                    char c = password[i];
                    if ((c < '0' || c > '9') && isValidPassword)
                    {
                        isValidPassword = false;
                    }
                }
            }

            // Reached only with one to four digits, so Parse cannot fail; values 0 and 1 are
            // rejected, e.g. "0001" is invalid.
            if (isValidPassword && ushort.Parse(password) <= 1)
            {
                isValidPassword = false;
            }

            return isValidPassword;
        }
    }
}
