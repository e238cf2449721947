/*
 * Data holder pairing a string Id with an integer FreeDay.
 */
namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class AgentConfigDto
    {
        public string Id { get; set; }
        public int FreeDay { get; set; }
    }
}
