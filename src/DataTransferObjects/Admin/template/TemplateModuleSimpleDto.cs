/*
 * Carries only a module's name and summary, two fields TemplateModuleInfoDto also holds.
 */
namespace CALVARA.DataTransferObjects.Admin.template
{
    public class TemplateModuleSimpleDto
    {
        public string ModuleName { get; set; }
        public string Summary { get; set; }
    }
}
