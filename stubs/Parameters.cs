// Stand-in for the host framework's parameter model: not the real host, only what the plug-in
// and the example call. Attributes are found by their path.
using System;
using System.Collections.Generic;
using System.Globalization;
using KernelInterfaces;
using KernelInterfaces.Architecture;
using ParametersManager.Architecture;

namespace ParametersManager.Architecture
{
    public interface IParametersManagerPort
    {
        IAttribute GetAttribute(string path);
        object GetElement(string path);
    }

    public class ParametersManagerBrick : IParametersManagerPort
    {
        private readonly Dictionary<string, IAttribute> attributes = new Dictionary<string, IAttribute>();

        public void Add(string path, IAttribute attribute)
        {
            attributes[path] = attribute;
        }

        /// <summary>
        /// Returns null for a path that the model does not hold.
        /// </summary>
        public IAttribute GetAttribute(string path)
        {
            IAttribute attribute;
            attributes.TryGetValue(path, out attribute);
            return attribute;
        }

        public object GetElement(string path)
        {
            return GetAttribute(path);
        }
    }
}

namespace ParametersManager.Valorizations
{
    public static class ElementPath
    {
        /// <summary>
        /// The path starts with the id of the parameter model that holds the attribute, up to the
        /// first '|'. Returns null when there is no such model or attribute.
        /// </summary>
        public static IAttribute GetAttribute(string path, Kernel kernel)
        {
            int split = path.IndexOf('|');
            var model = split < 0
                ? null
                : kernel.ElementsProvider.GetElement<IParametersManagerPort>(path.Substring(0, split));
            return model == null ? null : model.GetAttribute(path.Substring(split + 1));
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// An attribute holding any value: a text, a flag.
    /// </summary>
    public class ObjectAttribute : IAttribute
    {
        protected object value;

        public ObjectAttribute(object value)
        {
            this.value = value;
        }

        public string AsString()
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public virtual void ChangeFrom(object source, object newValue)
        {
            value = newValue;
        }

        public void ChangeFromString(object source, string newValue)
        {
            ChangeFrom(source, newValue);
        }
    }

    public class UInt16Attribute : ObjectAttribute
    {
        public UInt16Attribute(ushort value) : base(value)
        {
        }

        /// <summary>
        /// Throws when the value is no number from 0 to 65535.
        /// </summary>
        public override void ChangeFrom(object source, object newValue)
        {
            value = Convert.ToUInt16(newValue, CultureInfo.InvariantCulture);
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public class UInt16MixedAttribute : UInt16Attribute
    {
        public UInt16MixedAttribute(ushort value) : base(value)
        {
        }
    }
}
