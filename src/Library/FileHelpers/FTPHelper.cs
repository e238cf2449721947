using System.IO;
using System.Net;
using CALVARA.Library.SettingsManager;

namespace CALVARA.Library.FileHelpers
{
    /// <summary>
    /// Upload file lên máy chủ FTP trong cấu hình (FtpServer, FtpUser, FtpPassword)
    /// </summary>
    public class FTPHelper
    {
        private readonly string _server;
        private readonly NetworkCredential _credential;

        public FTPHelper()
        {
            _server = AppSettings.FtpServer.TrimEnd('/') + "/";
            _credential = new NetworkCredential(AppSettings.FtpUser, AppSettings.FtpPassword);
        }

        /// <summary>
        /// Upload file vào thư mục gốc của FTP
        /// </summary>
        public void Upload(string file)
        {
            Upload(file, string.Empty);
        }

        /// <summary>
        /// Upload file vào thư mục remoteFolder (tạo từng cấp thư mục nếu chưa có)
        /// </summary>
        public void Upload(string file, string remoteFolder)
        {
            var folder = string.Empty;
            foreach (var part in remoteFolder.Split(new[] { '/', '\\' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                folder += System.Uri.EscapeDataString(part) + "/";
                try
                {
                    Send(folder, WebRequestMethods.Ftp.MakeDirectory, null);
                }
                catch (WebException ex)
                {
                    // 550: thư mục đã có
                    var response = ex.Response as FtpWebResponse;
                    if (response == null || response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable) throw;
                }
            }
            // Mã hóa từng phần của đường dẫn để tên như "a#b", "e%41", "..\x" lên máy chủ đúng như tên file
            Send(folder + System.Uri.EscapeDataString(Path.GetFileName(file)), WebRequestMethods.Ftp.UploadFile, File.ReadAllBytes(file));
        }

        private void Send(string path, string method, byte[] data)
        {
            var request = (FtpWebRequest)WebRequest.Create(_server + path);
            request.Method = method;
            request.Credentials = _credential;
            request.UseBinary = true;
            if (data != null)
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (request.GetResponse())
            {
            }
        }
    }
}
