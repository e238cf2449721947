/*
 * Data holder for a language, made of its string Id and its Name.
 */
namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class LanguageDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
