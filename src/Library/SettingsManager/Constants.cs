/*
 * Supplies cache key names and configured upload folder paths. None of these members caches or
 * stores data; the keys are plain names.
 */
using System.Configuration;

namespace CALVARA.Library.SettingsManager
{
    /// <summary>
    /// Khóa cache và thư mục lưu file; thư mục đọc từ appSettings, {0} là mã công ty
    /// </summary>
    public static class Constants
    {
        public const string AllDataCache = "AllDataCache";
        public const string AppSEOLinkCache = "AppSEOLinkCache";
        public const string SendCategory = "category";

        /// <summary>
        /// Each getter reads appSettings again on every call. It returns the string exactly as
        /// configured, with {0} left unfilled, or null when the key is absent, so callers must
        /// format it themselves.
        /// </summary>
        public static string LinkItemDetailImage { get { return ConfigurationManager.AppSettings["LinkItemDetailImage"]; } }
        public static string LinkItemThumbImage { get { return ConfigurationManager.AppSettings["LinkItemThumbImage"]; } }
        public static string LinkAudioFile { get { return ConfigurationManager.AppSettings["LinkAudioFile"]; } }
        public static string LinkPictureThumbFile { get { return ConfigurationManager.AppSettings["LinkPictureThumbFile"]; } }
        public static string LinkPictureDetailFile { get { return ConfigurationManager.AppSettings["LinkPictureDetailFile"]; } }
        public static string LinkVideoFile { get { return ConfigurationManager.AppSettings["LinkVideoFile"]; } }
        public static string LinkDocumentFile { get { return ConfigurationManager.AppSettings["LinkDocumentFile"]; } }
        public static string LinkArticleThumbImage { get { return ConfigurationManager.AppSettings["LinkArticleThumbImage"]; } }
        public static string LinkArticleDetailImage { get { return ConfigurationManager.AppSettings["LinkArticleDetailImage"]; } }
        public static string LinkLogoBannerImage { get { return ConfigurationManager.AppSettings["LinkLogoBannerImage"]; } }
    }
}
