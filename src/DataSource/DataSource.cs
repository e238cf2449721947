using System.Collections.Generic;

namespace CALVARA.DataSource
{
    public class LanguageType
    {
        /// <summary>
        /// Mã ngôn ngữ, ví dụ "vi"
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Danh mục dữ liệu cố định
    /// </summary>
    public static class DataSource
    {
        /// <summary>
        /// Các ngôn ngữ mà công ty có thể chọn
        /// </summary>
        public static readonly IList<LanguageType> LanguageTypeCollection = new List<LanguageType>
        {
            new LanguageType { Name = "vi" },
            new LanguageType { Name = "en" },
            new LanguageType { Name = "fr" },
            new LanguageType { Name = "ja" },
            new LanguageType { Name = "ko" },
            new LanguageType { Name = "zh" }
        };
    }
}
