/*
 * Minimal category node with an id, a title and a nullable ParentId, enough to build a tree.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class CategorySimpleDto
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public int? ParentId { get; set; }
    }
}
