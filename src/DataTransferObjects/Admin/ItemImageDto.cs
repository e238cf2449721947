/*
 * Data holder for one image of an Item, linked through ItemId. ImageByte and ImageExtension carry
 * the file content and its extension.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class ItemImageDto
    {
        public int Id { get; set; }
        public int ItemId { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public byte[] ImageByte { get; set; }
        public string ImageExtension { get; set; }
    }
}
