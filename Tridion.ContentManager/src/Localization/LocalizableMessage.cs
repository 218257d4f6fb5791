using System;
using System.Linq;

namespace Tridion.Localization
{
    /// <summary>
    /// A message given by a resource name and its arguments. There is no resource table, so its
    /// text is the resource name followed by the arguments.
    /// </summary>
    [Serializable]
    public class LocalizableMessage
    {
        private readonly string _resourceName;
        private readonly object[] _arguments;

        public LocalizableMessage(string resourceName, params object[] arguments)
        {
            _resourceName = resourceName;
            _arguments = arguments ?? new object[0];
        }

        public override string ToString()
        {
            if (_arguments.Length == 0)
            {
                return _resourceName;
            }
            return _resourceName + ": " + String.Join(", ", _arguments.Select(argument => Convert.ToString(argument)));
        }
    }
}
