// Stand-in for the drive itself, behind the protocol manager: not the real device. It keeps its
// registers and the password rules of its code registers.
using System.Collections.Generic;

namespace DriveStandIn
{
    /// <summary>
    /// A code register reads 0 with no code, 1 while locked and its code once opened. Its code or
    /// the drive's KEY opens it; any other write to it while locked fails. Written while open, it
    /// takes the value as its code (0 clears it) and stays open. Each Connect locks it again.
    /// </summary>
    public class Drive
    {
        private readonly Dictionary<uint, ushort> registers = new Dictionary<uint, ushort>();
        private readonly HashSet<uint> codeRegisters = new HashSet<uint>();
        private readonly HashSet<uint> openRegisters = new HashSet<uint>();
        private readonly uint keyAddress;

        public Drive(uint keyAddress)
        {
            this.keyAddress = keyAddress;
        }

        public void SetRegister(uint address, ushort value, bool isCodeRegister)
        {
            registers[address] = value;
            if (isCodeRegister)
            {
                codeRegisters.Add(address);
            }
        }

        /// <summary>
        /// What the register holds, a code register's code included.
        /// </summary>
        public ushort this[uint address]
        {
            get { return registers[address]; }
        }

        public bool IsLocked(uint address)
        {
            return codeRegisters.Contains(address) && registers[address] != 0 && !openRegisters.Contains(address);
        }

        public void Connect()
        {
            openRegisters.Clear();
        }

        /// <summary>
        /// Fails for an address that the drive does not have.
        /// </summary>
        public bool TryRead(uint address, out ushort value)
        {
            if (!registers.TryGetValue(address, out value))
            {
                return false;
            }

            if (IsLocked(address))
            {
                value = 1;
            }

            return true;
        }

        public bool Write(uint address, ushort value)
        {
            if (!registers.ContainsKey(address))
            {
                return false;
            }

            if (IsLocked(address))
            {
                ushort key;
                bool isKey = registers.TryGetValue(keyAddress, out key) && key != 0 && value == key;
                if (value != registers[address] && !isKey)
                {
                    return false;
                }
            }
            else
            {
                registers[address] = value;
            }

            if (codeRegisters.Contains(address))
            {
                openRegisters.Add(address);
            }

            return true;
        }
    }
}
