/*
 * Plain data holder for a banned address and its note. IP matches the key of the BanIP table.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class BanIPDto
    {
        public string IP { get; set; }
        public string Note { get; set; }
    }
}
