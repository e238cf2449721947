/*
 * Describes one parameter of a template's module, keyed by template, module and parameter name,
 * with its source, summary, default value and Type.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TemplateModuleParam
    {
        public string TemplateName { get; set; }
        public string ModuleName { get; set; }
        public string ParamName { get; set; }
        public string ModuleSource { get; set; }
        public string Summary { get; set; }
        public string DefaultValue { get; set; }
        public string Type { get; set; }
    }
}
