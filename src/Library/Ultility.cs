using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace CALVARA.Library
{
    public static class Ultility
    {
        /// <summary>
        /// Chuyển chuỗi tiếng Việt có dấu thành chuỗi không dấu dùng cho link và tên file, ví dụ "Tin Tức Mới" thành "tin-tuc-moi"
        /// </summary>
        public static string ConvertToUnSign(string text)
        {
            var normalized = (text ?? string.Empty).Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD);
            var builder = new StringBuilder();
            foreach (var c in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) builder.Append(c);
            }
            return Regex.Replace(builder.ToString().ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }

        /// <summary>
        /// Mã hóa chuỗi bằng khóa là số ngày dùng thử (XOR từng byte rồi Base64)
        /// </summary>
        public static string EnCode(string text, int freeDay)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(bytes[i] ^ freeDay);
            }
            return Convert.ToBase64String(bytes);
        }
    }
}
