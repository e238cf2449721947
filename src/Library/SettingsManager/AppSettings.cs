using System;
using System.Configuration;

namespace CALVARA.Library.SettingsManager
{
    /// <summary>
    /// Cấu hình đọc từ appSettings của ứng dụng (App.config / Web.config).
    /// Các đường dẫn thư mục có {0} là mã công ty.
    /// </summary>
    public static class AppSettings
    {
        public static string DomainStore { get { return Get("DomainStore"); } }
        public static string CategoryImagePath { get { return Get("CategoryImagePath"); } }
        public static string LanguagePath { get { return Get("LanguagePath"); } }
        public static string IconWebPath { get { return Get("IconWebPath"); } }
        public static string ImageBackgroundPath { get { return Get("ImageBackgroundPath"); } }
        public static string FolderUpload { get { return Get("FolderUpload"); } }
        public static string ColorImageThumbPath { get { return Get("ColorImageThumbPath"); } }
        public static string ColorImageDetailPath { get { return Get("ColorImageDetailPath"); } }
        public static string StyleImageThumbPath { get { return Get("StyleImageThumbPath"); } }
        public static string StyleImageDetailPath { get { return Get("StyleImageDetailPath"); } }
        public static string TemplateImageDetailPath { get { return Get("TemplateImageDetailPath"); } }
        public static string TemplateImageThumbPath { get { return Get("TemplateImageThumbPath"); } }

        /// <summary>
        /// Số item tối đa được lưu trong thời gian dùng thử
        /// </summary>
        public static int MaxItem { get { return Convert.ToInt32(Get("MaxItem")); } }

        /// <summary>
        /// Số ngày dùng thử
        /// </summary>
        public static int FreeDay { get { return Convert.ToInt32(Get("FreeDay")); } }

        /// <summary>
        /// Máy chủ FTP nhận file upload, ví dụ ftp://127.0.0.1:2121/
        /// </summary>
        public static string FtpServer { get { return Get("FtpServer"); } }
        public static string FtpUser { get { return Get("FtpUser"); } }
        public static string FtpPassword { get { return Get("FtpPassword"); } }

        private static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
