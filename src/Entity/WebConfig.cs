/*
 * Holds one company's site settings: icon, background image and its position and repeat, template
 * choices, the Google Analytics value, a redirect target, registration and expiry dates, and
 * whether deletions use a trash bin. CategoryProviderTests sets UseTrash before deleting. It
 * expects rows to be removed outright when the flag is false and kept in the recycle bin when it
 * is true.
 */
using System;

namespace CALVARA.Entity
{
    public partial class WebConfig
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string Keys { get; set; }
        public string WebIcon { get; set; }
        public string PreTemplate { get; set; }
        public string TemplateConfigBy { get; set; }
        public string LinkGoPublic { get; set; }
        public string GoogleAnalytics { get; set; }
        public string AdminTemplate { get; set; }
        public string Background { get; set; }
        public string BackgroundPosition { get; set; }
        public string BackgroundRepeat { get; set; }
        public string Redirect { get; set; }
        public bool UseTrash { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? RegisDate { get; set; }
        public DateTime? ExperDate { get; set; }
        public string ModifyByUser { get; set; }
        public DateTime? ModifyDate { get; set; }
    }
}
