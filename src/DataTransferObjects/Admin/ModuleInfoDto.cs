/*
 * Summary of a module: its name, a Summary text and an integer CountParam.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class ModuleInfoDto
    {
        public string ModuleName { get; set; }
        public string Summary { get; set; }
        public int CountParam { get; set; }
    }
}
