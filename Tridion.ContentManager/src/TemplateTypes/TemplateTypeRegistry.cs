using System;
using System.Configuration;
using System.Linq;

namespace Tridion.ContentManager.TemplateTypes
{
    /// <summary>
    /// Knows which template types keep their content as a binary. The app setting
    /// "BinaryTemplateTypes" names them, separated by commas; any other type has no binary content.
    /// </summary>
    public static class TemplateTypeRegistry
    {
        private const string BinaryTemplateTypesSetting = "BinaryTemplateTypes";

        public static TemplateType GetTemplateType(string templateTypeName)
        {
            string setting = ConfigurationManager.AppSettings[BinaryTemplateTypesSetting] ?? String.Empty;
            bool hasBinaryContent = setting.Split(',')
                .Any(name => name.Trim().Length > 0 && String.Equals(name.Trim(), templateTypeName, StringComparison.OrdinalIgnoreCase));
            return new TemplateType(hasBinaryContent);
        }
    }
}
