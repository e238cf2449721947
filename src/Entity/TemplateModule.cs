/*
 * Represents a module as a template ships it, keyed by template and module name, with its source,
 * a summary and the parameters it declares.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class TemplateModule
    {
        public TemplateModule()
        {
            // The parameter set starts empty rather than null.
            TemplateModuleParams = new HashSet<TemplateModuleParam>();
        }

        public string TemplateName { get; set; }
        public string ModuleName { get; set; }
        public string ModuleSource { get; set; }
        public string Summary { get; set; }
        public virtual ICollection<TemplateModuleParam> TemplateModuleParams { get; set; }
    }
}
