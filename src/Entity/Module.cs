/*
 * Represents a named module with a summary and the ModuleParam rows it declares.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Module
    {
        public Module()
        {
            // The parameter set starts empty rather than null.
            ModuleParams = new HashSet<ModuleParam>();
        }

        public string ModuleName { get; set; }
        public string Summary { get; set; }
        public virtual ICollection<ModuleParam> ModuleParams { get; set; }
    }
}
