/*
 * Declares that a template provides a component view, together with its Positions string.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TemplateComponent
    {
        public int Id { get; set; }
        public string TemplateName { get; set; }
        public string ComponentName { get; set; }
        public string ViewName { get; set; }
        public string Positions { get; set; }
    }
}
