/*
 * Represents one placed module instance, naming its template, component, view, the position inside
 * that component and its SkinName. It shares Item bookkeeping and owns translated titles plus name
 * and value parameter settings.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class ModuleConfig
    {
        public ModuleConfig()
        {
            // Both child sets start empty, not null.
            ModuleConfigLanguages = new HashSet<ModuleConfigLanguage>();
            ModuleConfigParams = new HashSet<ModuleConfigParam>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string TemplateName { get; set; }
        public string ComponentName { get; set; }
        public string ViewName { get; set; }
        public string ComponentPosition { get; set; }
        public string SkinName { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<ModuleConfigLanguage> ModuleConfigLanguages { get; set; }
        public virtual ICollection<ModuleConfigParam> ModuleConfigParams { get; set; }
    }
}
