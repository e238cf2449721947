using System.Linq;
using System.Xml.Linq;

namespace CALVARA.Library.Web
{
    /// <summary>
    /// Đọc chuỗi hiển thị theo khóa từ file Language.xml đi kèm thư viện
    /// </summary>
    public class LanguageHelper
    {
        private static readonly XDocument Texts = XDocument.Load(typeof(LanguageHelper).Assembly.GetManifestResourceStream("CALVARA.Library.Web.Language.xml"));

        /// <summary>
        /// Chuỗi của khóa, null nếu không có
        /// </summary>
        public string this[string key]
        {
            get
            {
                return Texts.Root.Elements("item").Where(e => (string)e.Attribute("key") == key).Select(e => e.Value).FirstOrDefault();
            }
        }
    }
}
