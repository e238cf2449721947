using System;
using System.Configuration;
using CALVARA.DataAccessLayer;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.Entity;
using SkiaSharp;

namespace CALVARA.Provider.Tests
{
    /// <summary>
    /// Dữ liệu dùng chung cho các test: ảnh PNG thật và dòng WebConfig của một công ty
    /// </summary>
    public static class TestData
    {
        public static string BaseDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/"); }
        }

        /// <summary>
        /// Factory của ngữ cảnh dữ liệu theo chuỗi kết nối trong App.config
        /// </summary>
        public static DatabaseFactory<VITselneriaITEntities> Db()
        {
            return new DatabaseFactory<VITselneriaITEntities>(ConfigurationManager.ConnectionStrings["CALVARAConnectionString"].ConnectionString);
        }

        public static byte[] Png(int width, int height)
        {
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.OrangeRed);
                using (var image = SKImage.FromBitmap(bitmap))
                    return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        /// <summary>
        /// Thêm WebConfig cho công ty, tạo hôm nay (đang dùng thử), chưa đăng ký
        /// </summary>
        public static WebConfig AddWebConfig(int companyId, bool useTrash = false, string linkGoPublic = null)
        {
            using (var factory = Db())
            {
                var dal = new WebConfigDAL(factory);
                dal.Delete(e => e.CompanyId == companyId);
                var config = new WebConfig { CompanyId = companyId, UseTrash = useTrash, LinkGoPublic = linkGoPublic, CreateDate = DateTime.Now };
                dal.Add(config);
                factory.Get().SaveChanges();
                return config;
            }
        }
    }
}
