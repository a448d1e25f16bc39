// Stand-in for the host framework's kernel and service bases: not the real host, only what the
// plug-in and the example call.
using System.Collections.Generic;
using KernelInterfaces;

namespace KernelInterfaces
{
    public enum UserLevel
    {
        Standard,
        Expert
    }

    /// <summary>
    /// The host's kernel: the elements it provides by id and the level of the current user.
    /// </summary>
    public class Kernel
    {
        public Kernel(UserLevel userLevel)
        {
            UserLevel = userLevel;
            ElementsProvider = new ElementsProvider();
        }

        public ElementsProvider ElementsProvider { get; private set; }
        public UserLevel UserLevel { get; private set; }
    }

    public class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void Add(string id, object element)
        {
            elements[id] = element;
        }

        /// <summary>
        /// Returns null when no element of that type stands under the id.
        /// </summary>
        public T GetElement<T>(string id) where T : class
        {
            object element;
            elements.TryGetValue(id, out element);
            return element as T;
        }
    }
}

namespace KernelInterfaces.Architecture
{
    public interface IAttribute
    {
        string AsString();
        void ChangeFrom(object source, object value);
        void ChangeFromString(object source, string value);
    }
}

namespace ArchitectureLayer.Architecture
{
    public interface IArchitectureElement
    {
        Kernel Kernel { get; }
    }
}

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// A service that the host runs with its arguments and that answers with its results.
    /// </summary>
    public abstract class SynchronousService
    {
        protected readonly Kernel kernel;

        protected SynchronousService(string serviceId, ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
        {
            kernel = serviceOwner.Kernel;
        }

        public object[] Execute(params object[] arguments)
        {
            return DoExecute(arguments);
        }

        protected abstract object[] DoExecute(params object[] arguments);
    }
}

namespace DD.FM
{
    /// <summary>
    /// A function of the host's function model; Execute runs it and says whether it succeeded.
    /// </summary>
    public abstract class FunctionService
    {
        protected readonly Kernel kernel;

        protected FunctionService(string functionModelId, string serviceId,
            ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
        {
            kernel = serviceOwner.Kernel;
        }

        public bool Execute()
        {
            return ExecuteFunction();
        }

        protected abstract bool ExecuteFunction();
    }
}
