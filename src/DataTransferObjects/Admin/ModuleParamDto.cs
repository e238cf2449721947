/*
 * Data holder for one module parameter, identified like ModuleParam by ModuleName and ParamName,
 * with its summary, default value and type as strings.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class ModuleParamDto
    {
        public string ModuleName { get; set; }
        public string ParamName { get; set; }
        public string Summary { get; set; }
        public string DefaultValue { get; set; }
        public string Type { get; set; }
    }
}
