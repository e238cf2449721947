/*
 * Data holder for a category type, whose Id is a string rather than a number.
 */
namespace CALVARA.DataTransferObjects.Admin
{
    public class CategoryTypeDto
    {
        public string Id { get; set; }
        public string TypeName { get; set; }
    }
}
