/*
 * Full data holder for a site configuration. It holds template names, background settings, flags
 * and dates, and only CreateDate among the dates is required.
 */
using System;

namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class WebConfigDetailDto
    {
        public int Id { get; set; }
        public string WebIcon { get; set; }
        public string GoogleAnalitics { get; set; }
        public string AdminTemplate { get; set; }
        public string PreTemplate { get; set; }
        public string Keys { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// ExperDate and RegisDate are nullable, so a configuration may carry neither of them.
        /// </summary>
        public DateTime? ExperDate { get; set; }
        public DateTime? RegisDate { get; set; }
        public string TemplateConfigBy { get; set; }
        public string LinkGoPublic { get; set; }
        public string Redirect { get; set; }
        public bool UseTrash { get; set; }
        public string Background { get; set; }
        public string BackgroundPosition { get; set; }
        public string BackgroundRepeat { get; set; }
        public string BackgroundLink { get; set; }
        public string BackgroundExtension { get; set; }
        public int Years { get; set; }
        public bool AutoUpdateSiteMap { get; set; }
        /// <summary>
        /// The three byte arrays carry file contents next to their related text fields, for example
        /// BackgroundByte alongside BackgroundExtension.
        /// </summary>
        public byte[] ImageByte { get; set; }
        public byte[] BackgroundByte { get; set; }
        public byte[] SiteMapByte { get; set; }
    }
}
