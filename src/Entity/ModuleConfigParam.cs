/*
 * Holds one parameter value set on a ModuleConfig, keyed by ModuleConfigId and ParamName.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ModuleConfigParam
    {
        public int ModuleConfigId { get; set; }
        public string ParamName { get; set; }
        public string Value { get; set; }
    }
}
