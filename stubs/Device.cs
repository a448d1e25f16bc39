// Stand-in for the host framework's device bricks and protocol manager: not the real host, only
// what the plug-in and the example call. The protocol manager talks to the drive stand-in.
using System;
using System.Threading;
using ArchitectureLayer.Architecture;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using DriveStandIn;
using KernelInterfaces;
using ParametersManager.Architecture;

namespace DD.SysDev.Architecture
{
    public interface IDeviceBrick : IArchitectureElement
    {
        IDeviceBrick ParentDevice { get; }
    }
}

namespace DD.SysDev.Device
{
    public class DeviceBrick : IDeviceBrick
    {
        public IFunctionsProvider functionManager;
        public IParametersManagerPort extraDataParametersManager;
        public ProtocolsManager protocolsManager;

        public Kernel Kernel { get; set; }
        public IDeviceBrick ParentDevice { get; set; }
        public IParametersManagerPort ParametersManager { get; set; }

        public IParametersManagerPort ExtraDataParametersManager
        {
            get { return extraDataParametersManager; }
        }

        public ProtocolsManager ProtocolsManager
        {
            get { return protocolsManager; }
        }
    }

    /// <summary>
    /// The line to the drive. Every call answers an object[] whose slot 0 says whether it worked:
    /// Connect {ok, remote address}; IocReadObject {ok, two bytes big-endian}; IocWriteObject
    /// {ok, null}. With no drive on the line Connect fails, and nothing answers before it.
    /// </summary>
    public class ProtocolsManager
    {
        private const byte RemoteAddress = 1;
        private readonly Drive drive;
        private readonly object protocolLock = new object();
        private bool connected;

        public ProtocolsManager(Drive drive)
        {
            this.drive = drive;
        }

        public object[] Connect()
        {
            connected = drive != null;
            if (connected)
            {
                drive.Connect();
            }

            return new object[] {connected, connected ? RemoteAddress : (byte) 0};
        }

        public void Disconnect()
        {
            connected = false;
        }

        /// <summary>
        /// Taken again by the thread that holds it, so it nests; each take needs a release.
        /// </summary>
        public bool LockProtocol()
        {
            Monitor.Enter(protocolLock);
            return true;
        }

        public void ReleaseProtocolLock()
        {
            Monitor.Exit(protocolLock);
        }

        /// <summary>
        /// arguments: register address, number of objects, then the size to read or the bytes to
        /// write, then the destination, port and caller's id, which the drive does not need.
        /// </summary>
        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            ushort value = 0;
            bool done = false;
            if (connected)
            {
                uint address = Convert.ToUInt32(arguments[0]);
                if (serviceId == "IocReadObject")
                {
                    done = drive.TryRead(address, out value);
                }
                else if (serviceId == "IocWriteObject")
                {
                    var bytes = (byte[]) arguments[2];
                    return new object[] {drive.Write(address, (ushort) ((bytes[0] << 8) | bytes[1])), null};
                }
            }

            return new object[] {done, done ? new[] {(byte) (value >> 8), (byte) value} : null};
        }
    }
}
