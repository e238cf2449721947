/*
 * Per-language settings: whether the language is used, whether it is the default, and a LinkXML
 * string.
 */
namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class LanguageConfigDto
    {
        public string Id { get; set; }
        public bool Using { get; set; }
        public bool Default { get; set; }
        public string LinkXML { get; set; }
    }
}
