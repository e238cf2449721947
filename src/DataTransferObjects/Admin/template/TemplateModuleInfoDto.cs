/*
 * Describes one module bound to a template, with the number of its parameters in CountParam.
 */
namespace CALVARA.DataTransferObjects.Admin.template
{
    public class TemplateModuleInfoDto
    {
        public string ModuleName { get; set; }
        public string Summary { get; set; }
        public string TemplateName { get; set; }
        public string ModuleSource { get; set; }
        public int CountParam { get; set; }
    }
}
