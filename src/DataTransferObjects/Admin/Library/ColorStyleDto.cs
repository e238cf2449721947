/*
 * One color and style pairing, carrying both ids as the ColorStyle join table does, plus the two
 * names.
 */
namespace CALVARA.DataTransferObjects.Admin.Library
{
    public class ColorStyleDto
    {
        public int ColorId { get; set; }
        public string ColorName { get; set; }
        public int StyleId { get; set; }
        public string StyleName { get; set; }
    }
}
