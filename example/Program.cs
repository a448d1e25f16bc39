// Example host: does the host's part for one job of the plug-in, on the host and drive stand-ins
// of stubs/. It is no part of the plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer.Services;
using ATV32Protection;
using DD.FM.Architecture;
using DD.SysDev.Device;
using DriveStandIn;
using KernelInterfaces;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace Example
{
    /// <summary>
    /// Example create|change|unlock-connect|unlock-upload|unlock-download [REGISTER=value ...]
    /// builds the device, its parameter model and the drive with the registers given (COD, COD2,
    /// KEY, ULR; 0 unless given), connects as the host does when online, runs the service and
    /// prints what it returned, the model's values and the drive's registers.
    /// </summary>
    public static class Program
    {
        public const string FunctionManagerId = "ATV32#FunctionModule#FunctionModule.DD.UserFunctions";
        public const string ContinueInLockedModePath =
            "MDL#DeviceParameters|CFG#DeviceProtection|PRM#DeviceProtectionPrm|ATB#ContinueInLockedMode";
        public const string CurrentUCPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";

        /// <summary>
        /// Each register's name, its Modbus address on the drive, its mbAddress and value paths in
        /// the model, and whether it holds a code.
        /// </summary>
        public static readonly Register[] Registers =
        {
            new Register("COD", 11000, ATV32ProtectionUtilities._CODPathAdress, ATV32ProtectionUtilities._CODPath, true),
            new Register("COD2", 11001, ATV32ProtectionUtilities._COD2PathAdress, ATV32ProtectionUtilities._COD2Path, true),
            new Register("KEY", 11002, ATV32ProtectionUtilities._KEYPathAdress, ATV32ProtectionUtilities._KEYPath, false),
            new Register("ULR", 11003, ATV32ProtectionUtilities._ULRPathAdress, null, false)
        };

        private static readonly Dictionary<string, int> UnlockActions = new Dictionary<string, int>
        {
            {"unlock-upload", 1}, {"unlock-download", 2}, {"unlock-connect", 3}
        };

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !(args[0] == "create" || args[0] == "change" || UnlockActions.ContainsKey(args[0])))
            {
                Console.Error.WriteLine("usage: Example create|change|unlock-connect|unlock-upload|unlock-download [COD=n] [COD2=n] [KEY=n] [ULR=n]");
                return 2;
            }

            var drive = BuildDrive(args.Skip(1));
            var device = BuildDevice(drive, UserLevel.Standard);
            object returned;
            if (UnlockActions.ContainsKey(args[0]))
            {
                returned = string.Join(" ", Unlock(device, UnlockActions[args[0]]));
            }
            else
            {
                device.ProtocolsManager.Connect();
                returned = args[0] == "create"
                    ? new ATV32ProtectionCreatePassword(device).Execute()
                    : new ATV32ProtectionChangePassword(device).Execute();
            }

            Console.WriteLine("returned: " + returned);
            Console.WriteLine("model: " + string.Join(" ", new Dictionary<string, string>
            {
                {"COD", ATV32ProtectionUtilities._CODPath}, {"COD2", ATV32ProtectionUtilities._COD2Path},
                {"KEY", ATV32ProtectionUtilities._KEYPath}, {"level", ATV32ProtectionUtilities.LEVEL_VALUE_PATH},
                {"ContinueInLockedMode", ContinueInLockedModePath}
            }.Select(value => value.Key + "=" + device.ParametersManager.GetAttribute(value.Value).AsString())));
            Console.WriteLine("drive: " + string.Join(" ", Registers.Select(register =>
                register.Name + "=" + drive[register.Address] + (drive.IsLocked(register.Address) ? " (locked)" : ""))));
            return 0;
        }

        /// <summary>
        /// Throws on a register it does not know or a value that is no number from 0 to 65535.
        /// </summary>
        public static Drive BuildDrive(IEnumerable<string> registerValues)
        {
            var drive = new Drive(Registers.Single(register => register.Name == "KEY").Address);
            var values = registerValues.Select(text => text.Split('='))
                .ToDictionary(pair => pair[0], pair => ushort.Parse(pair[1], CultureInfo.InvariantCulture));
            foreach (var name in values.Keys.Where(name => Registers.All(register => register.Name != name)))
                throw new ArgumentException("no register " + name);
            foreach (var register in Registers)
            {
                ushort value;
                values.TryGetValue(register.Name, out value);
                drive.SetRegister(register.Address, value, register.IsCode);
            }

            return drive;
        }

        /// <summary>
        /// The device with its parameter model, extra data and function manager, on a kernel that
        /// provides the function manager and the model by their ids. A null drive: nothing answers
        /// on the line.
        /// </summary>
        public static DeviceBrick BuildDevice(Drive drive, UserLevel userLevel)
        {
            var kernel = new Kernel(userLevel);
            var model = new ParametersManagerBrick();
            foreach (var register in Registers)
            {
                model.Add(register.AddressPath, new UInt16Attribute((ushort) register.Address));
                if (register.ValuePath != null)
                    model.Add(register.ValuePath, register.IsCode ? new UInt16MixedAttribute(0) : new UInt16Attribute(0));
            }

            model.Add(ATV32ProtectionUtilities.LEVEL_VALUE_PATH, new ObjectAttribute(""));
            model.Add(ContinueInLockedModePath, new ObjectAttribute(false));
            var extraData = new ParametersManagerBrick();
            extraData.Add(CurrentUCPath, new ObjectAttribute("Online"));
            var functionManager = new FunctionsManagerBrick(typeof(ATV32ProtectionManager).Assembly);
            kernel.ElementsProvider.Add(FunctionManagerId, functionManager);
            kernel.ElementsProvider.Add(ATV32ProtectionUtilities.INFORMATION_PROVIDER_PATH.TrimEnd('|'), model);
            return new DeviceBrick
            {
                Kernel = kernel,
                ParametersManager = model,
                extraDataParametersManager = extraData,
                functionManager = functionManager,
                protocolsManager = new ProtocolsManager(drive)
            };
        }

        /// <summary>
        /// Makes the internal unlock service by reflection, as the host does, and runs it with the
        /// action: {isPasswordUnlocked, isContinueOffline, isCancel}.
        /// </summary>
        public static object[] Unlock(DeviceBrick device, object action)
        {
            var type = typeof(ATV32ProtectionManager).Assembly.GetType("ATV32Protection.ATV32ProtectionUnlock");
            var service = (SynchronousService) Activator.CreateInstance(type, device);
            return service.Execute(action);
        }
    }

    public class Register
    {
        public Register(string name, uint address, string addressPath, string valuePath, bool isCode)
        {
            Name = name;
            Address = address;
            AddressPath = addressPath;
            ValuePath = valuePath;
            IsCode = isCode;
        }

        public string Name { get; private set; }
        public uint Address { get; private set; }
        public string AddressPath { get; private set; }
        public string ValuePath { get; private set; }
        public bool IsCode { get; private set; }
    }
}
