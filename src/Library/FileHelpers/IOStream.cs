using System.IO;

namespace CALVARA.Library.FileHelpers
{
    public static class IOStream
    {
        /// <summary>
        /// Tạo thư mục (cả thư mục cha) nếu chưa có
        /// </summary>
        public static void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        public static void SaveByteArrayToFile(string fileName, byte[] data)
        {
            File.WriteAllBytes(fileName, data);
        }
    }
}
