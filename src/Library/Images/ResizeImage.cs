/*
 * Decodes an image file with SkiaSharp and scales it to a given width with linear sampling,
 * keeping the aspect ratio. It then writes the result to a new file, encoded in a format chosen
 * from the destination's extension.
 */
using System.IO;
using SkiaSharp;

namespace CALVARA.Library.Images
{
    public class ResizeImage
    {
        /// <summary>
        /// Tạo ảnh thu nhỏ rộng size pixel, giữ tỉ lệ, định dạng theo đuôi file đích
        /// </summary>
        public void Resize(string source, string destination, int size)
        {
            using (var bitmap = SKBitmap.Decode(source))
            {
                // The height keeps the aspect ratio, is computed in long so large sizes can't
                // overflow int, and is floored at 1. For example, 800x600 scaled to size 200 gives
                // 600*200/800 = 150.
                var height = (int)System.Math.Max(1, (long)bitmap.Height * size / bitmap.Width);
                using (var resized = bitmap.Resize(new SKImageInfo(size, height), new SKSamplingOptions(SKFilterMode.Linear)))
                using (var image = SKImage.FromBitmap(resized))
                using (var data = image.Encode(Format(destination), 90))
                using (var stream = File.Create(destination))
                {
                    data.SaveTo(stream);
                }
            }
        }

        private static SKEncodedImageFormat Format(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png": return SKEncodedImageFormat.Png;
                case ".gif": return SKEncodedImageFormat.Png;
                case ".webp": return SKEncodedImageFormat.Webp;
                // Any other extension, or none, is encoded as JPEG at the quality of 90 passed
                // above.
                default: return SKEncodedImageFormat.Jpeg;
            }
        }
    }
}
