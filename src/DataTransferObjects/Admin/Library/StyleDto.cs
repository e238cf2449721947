/*
 * Data holder for a style, shaped like ColorDto without Value. It has thumb and detail paths, plus
 * image bytes and their extension.
 */
namespace CALVARA.DataTransferObjects.Admin.Library
{
    public class StyleDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string ImageThumbPath { get; set; }
        public string ImageDetailPath { get; set; }
        public byte[] ImageByte { get; set; }
        public string ImageExtension { get; set; }
    }
}
