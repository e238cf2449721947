using System;
using System.Runtime.Caching;
using CALVARA.Library.SettingsManager;

namespace CALVARA.Library.Web
{
    public class URL
    {
        /// <summary>
        /// Thư mục gốc của ứng dụng, dùng dấu "/"
        /// </summary>
        public string BaseDir { get; private set; }

        /// <summary>
        /// Tên miền chứa file tĩnh
        /// </summary>
        public string DomainStore { get; private set; }

        public URL()
        {
            BaseDir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            DomainStore = AppSettings.DomainStore;
        }

        public void ClearCache(string key)
        {
            MemoryCache.Default.Remove(key);
        }

        /// <summary>
        /// Link tới một view của component, ví dụ /Article/Articles/category/5/tin-tuc
        /// </summary>
        public string LinkComponent(string component, string view, string parameters)
        {
            return string.Format("/{0}/{1}/{2}", component, view, parameters);
        }

        public string PhysicalPath(string path)
        {
            return BaseDir + path;
        }

        public string VirtualPath(string path)
        {
            return DomainStore + path;
        }
    }
}
