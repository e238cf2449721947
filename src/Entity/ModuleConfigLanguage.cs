/*
 * Holds the per-language Title of a ModuleConfig, keyed by ModuleConfigId and LanguageId.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ModuleConfigLanguage
    {
        public int ModuleConfigId { get; set; }
        public string LanguageId { get; set; }
        public string Title { get; set; }
    }
}
