/*
 * Names a skin that a template offers, with a summary.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TemplateSkin
    {
        public string TemplateName { get; set; }
        public string SkinName { get; set; }
        public string Summary { get; set; }
    }
}
