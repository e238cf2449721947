/*
 * Mirrors the TemplateSkin entity: a template name, a skin name and a summary.
 */
namespace CALVARA.DataTransferObjects.Admin.template
{
    public class TemplateSkinDto
    {
        public string TemplateName { get; set; }
        public string SkinName { get; set; }
        public string Summary { get; set; }
    }
}
