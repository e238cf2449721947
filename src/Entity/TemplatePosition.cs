/*
 * Names one position that a template offers.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TemplatePosition
    {
        public string TemplateName { get; set; }
        public string PositionName { get; set; }
    }
}
