/*
 * Describes a parameter a module declares: its name, summary, default value and a Type string.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ModuleParam
    {
        public string ModuleName { get; set; }
        public string ParamName { get; set; }
        public string Summary { get; set; }
        public string DefaultValue { get; set; }
        public string Type { get; set; }
    }
}
