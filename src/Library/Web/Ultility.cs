using System.Text.RegularExpressions;

namespace CALVARA.Library.Web
{
    public static class Ultility
    {
        /// <summary>
        /// Bỏ các thẻ HTML, giữ lại phần chữ
        /// </summary>
        public static string DeleteHTMLTag(string html)
        {
            return Regex.Replace(html ?? string.Empty, "<[^>]*>", string.Empty);
        }
    }
}
