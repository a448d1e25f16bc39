using System;
using System.Globalization;
using DD.SysDev.Architecture;
using DD.SysDev.Device;
using ParametersManager.Architecture;

namespace ATV32Protection
{
    /// <summary>
    /// Reads and writes the drive's password registers through the root device's protocol manager,
    /// at the addresses that the mbAddress attributes give, values big-endian. "Level1" is the COD
    /// register and "Level2" the COD2 register.
    /// </summary>
    public class ATV32ProtectionManager
    {
        private const string _ReadObjectCommunicationServiceId = "IocReadObject";
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";
        private const string ACTION_ID = "ProtectionManager";
        public const string LEVEL1 = "Level1";
        public const string LEVEL2 = "Level2";
        private const byte _NbObject = 1;
        private const byte _TotalObjectsSize = 2;
        private const byte _DestinationAddress = 1;
        private const byte _PortId = 0;

        private readonly DeviceBrick systemDevice;
        private readonly IParametersManagerPort parameterManager;

        public ATV32ProtectionManager(DeviceBrick deviceBrick)
        {
            parameterManager = deviceBrick.ParametersManager;
            IDeviceBrick rootDevice = deviceBrick;
            while ((rootDevice.ParentDevice != null) && (rootDevice.ParentDevice != rootDevice))
                rootDevice = rootDevice.ParentDevice;
            systemDevice = (DeviceBrick) rootDevice;
        }

        /// <summary>
        /// Writes the password into the register of the level. "0" clears an open register. Returns
        /// false when the text is no number or the drive refuses the write.
        /// </summary>
        public bool WritePassword(string password, string level)
        {
            ushort value;
            if (!UInt16.TryParse(password, out value))
            {
                return false;
            }

            string addressPath = level == LEVEL2
                ? ATV32ProtectionUtilities._COD2PathAdress
                : ATV32ProtectionUtilities._CODPathAdress;
            var output = Execute(_WriteObjectCommunicationServiceId, Address(addressPath), _NbObject,
                new[] {(byte) (value >> 8), (byte) (value & 0xff)}, _DestinationAddress, _PortId, ACTION_ID);
            return Succeeded(output);
        }

        /// <summary>
        /// Returns what the COD register reads (0 none, 1 locked, else the code) and sets level to
        /// "Level1"; when COD reads 0, what COD2 reads, and level "Level2" when that is not 0.
        /// A failed read counts as 0.
        /// </summary>
        public ushort ReadPassword(ref string level)
        {
            ushort code;
            if (Read(ATV32ProtectionUtilities._CODPathAdress, out code) && code > 0)
            {
                level = LEVEL1;
                return code;
            }

            if (Read(ATV32ProtectionUtilities._COD2PathAdress, out code) && code > 0)
            {
                level = LEVEL2;
                return code;
            }

            return 0;
        }

        /// <summary>
        /// Puts what the COD and COD2 registers read into the model's COD and COD2 values; a value
        /// whose read fails stays as it was.
        /// </summary>
        public void UpdateLockingStatus()
        {
            ushort code;
            if (Read(ATV32ProtectionUtilities._CODPathAdress, out code))
                parameterManager.GetAttribute(ATV32ProtectionUtilities._CODPath).ChangeFrom(this, code);
            if (Read(ATV32ProtectionUtilities._COD2PathAdress, out code))
                parameterManager.GetAttribute(ATV32ProtectionUtilities._COD2Path).ChangeFrom(this, code);
        }

        /// <summary>
        /// ULR is 0 when the read fails.
        /// </summary>
        public TransferRights ReadTransferRightsOnline()
        {
            ushort ulr;
            Read(ATV32ProtectionUtilities._ULRPathAdress, out ulr);
            return new TransferRights {ULR = ulr};
        }

        private bool Read(string addressPath, out ushort value)
        {
            var output = Execute(_ReadObjectCommunicationServiceId, Address(addressPath), _NbObject,
                _TotalObjectsSize, _DestinationAddress, _PortId, ACTION_ID);
            value = 0;
            if (!Succeeded(output))
            {
                return false;
            }

            var buffer = (byte[]) output[1];
            value = (ushort) ((buffer[0] << 8) + buffer[1]);
            return true;
        }

        private object[] Execute(string communicationServiceId, params object[] arguments)
        {
            object[] output = null;
            if (systemDevice.ProtocolsManager.LockProtocol())
            {
                try
                {
                    output = systemDevice.ProtocolsManager.ExecuteCommunicationService(communicationServiceId, arguments);
                }
                finally
                {
                    systemDevice.ProtocolsManager.ReleaseProtocolLock();
                }
            }

            return output;
        }

        private uint Address(string addressPath)
        {
            return UInt16.Parse(parameterManager.GetAttribute(addressPath).AsString(), CultureInfo.InvariantCulture);
        }

        private static bool Succeeded(object[] output)
        {
            return (output != null) && (output.Length == 2) && (bool) output[0];
        }
    }
}
