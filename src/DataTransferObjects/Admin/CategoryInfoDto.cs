/*
 * Data holder for one category in one language. LanguageId selects which language the Title and
 * Description belong to, while ImageByte and ImageExtension carry an image's content and its
 * extension.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class CategoryInfoDto
    {
        public int ID { get; set; }
        public string LanguageId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public string TypeId { get; set; }
        public int? ParentId { get; set; }
        public int Orders { get; set; }
        public bool Published { get; set; }
        public int Views { get; set; }
        public byte[] ImageByte { get; set; }
        public string ImageExtension { get; set; }
    }
}
