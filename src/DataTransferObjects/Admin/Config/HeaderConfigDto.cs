/*
 * Data holder for three string header settings: Favicon, FaviconFullTag and GoogleAnalytics.
 */
namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class HeaderConfigDto
    {
        public string Favicon { get; set; }
        public string FaviconFullTag { get; set; }
        public string GoogleAnalytics { get; set; }
    }
}
