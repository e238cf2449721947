/*
 * Exercises ColorStyleProvider end to end against the test database and the local upload folder.
 * Each test first clears one company's items and upload folder, then saves colors and styles with
 * a fresh provider per call, reads them back, and checks the database rows and the files on disk.
 * The helpers below build the expected paths, thumbnail sizes and file lists. Each test uses its
 * own company ids, so tests do not read or remove each other's rows or files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects.Admin.Library;
using SkiaSharp;
using Xunit;

namespace CALVARA.Provider.Tests
{
    public class ColorStyleProviderTests
    {
        /// <summary>
        /// Prefix that the provider puts in front of
        /// "{company}/{Color|Style}/{Thumb|Detail}/{ImageName}" when it builds image URLs; the
        /// asserts rebuild the expected URLs from it.
        /// </summary>
        const string Link = "http://static.localhost/Upload/";

        // Xóa item và ảnh cũ của công ty
        static void Clean(int companyId)
        {
            // Removes every Item of the company through the DAL, which takes the company's colors
            // and styles with them, so each test starts from an empty listing.
            using (var f = TestData.Db())
            {
                new ItemDAL(f).Delete(e => e.CompanyId == companyId);
                f.Get().SaveChanges();
            }
            // The folder is created just before the recursive delete so that Directory.Delete does
            // not throw DirectoryNotFoundException when the company never had uploads.
            Directory.CreateDirectory(TestData.BaseDir + "Upload/" + companyId);
            Directory.Delete(TestData.BaseDir + "Upload/" + companyId, true);
        }

        /// <summary>
        /// Absolute folder of one image kind and size, e.g. Dir(301, "Color", "Thumb") gives
        /// BaseDir + "Upload/301/Color/Thumb/".
        /// </summary>
        static string Dir(int companyId, string kind, string size)
        {
            return string.Format("{0}Upload/{1}/{2}/{3}/", TestData.BaseDir, companyId, kind, size);
        }

        /// <summary>
        /// Decodes the image with SkiaSharp and returns its pixel size as "WxH", so thumbnail
        /// scaling can be compared as a single string.
        /// </summary>
        static string Size(string file)
        {
            using (var b = SKBitmap.Decode(file)) return b.Width + "x" + b.Height;
        }

        /// <summary>
        /// Lists every file under the company folder at any depth; Directory.GetFiles throws if
        /// that folder does not exist.
        /// </summary>
        static string[] Files(int companyId)
        {
            return Directory.GetFiles(TestData.BaseDir + "Upload/" + companyId, "*", SearchOption.AllDirectories);
        }

        /// <summary>
        /// Reads the Item table directly, so a true result means the underlying item row itself is
        /// still there.
        /// </summary>
        static bool ItemExists(int id)
        {
            using (var f = TestData.Db()) return f.Get().Set<CALVARA.Entity.Item>().Any(e => e.Id == id);
        }

        [Fact]
        public void Color_SavedWithImageListedAndDeletedWithFiles()
        {
            Clean(301);
            var dto = new ColorDto { Name = "Đỏ tươi", Description = "d", Value = "#ff0000", ImageByte = TestData.Png(300, 200), ImageExtension = ".png" };
            // SaveColor writes the new id back into dto.Id, which the later asserts rely on; note
            // its argument order is (dto, companyId, user).
            new ColorStyleProvider().SaveColor(dto, 301, "u");

            var c = new ColorStyleProvider().GetAllColor(301).Single();
            Assert.Equal(dto.Id + " Đỏ tươi d #ff0000", string.Join(" ", c.Id, c.Name, c.Description, c.Value));
            Assert.Equal(Link + "301/Color/Thumb/" + c.ImageName + " " + Link + "301/Color/Detail/" + c.ImageName, c.ImageThumbPath + " " + c.ImageDetailPath);
            // The Detail file holds the uploaded bytes unchanged.
            Assert.Equal(dto.ImageByte, File.ReadAllBytes(Dir(301, "Color", "Detail") + c.ImageName));
            // Thumbnails are scaled to 150 pixels wide with the aspect ratio kept: 300x200 becomes
            // 150x100.
            Assert.Equal("150x100", Size(Dir(301, "Color", "Thumb") + c.ImageName));

            new ColorStyleProvider().DeleteColor(new List<int> { dto.Id }, 301);
            Assert.Empty(new ColorStyleProvider().GetAllColor(301));
            Assert.False(ItemExists(dto.Id));
            // Only files are removed; the assert needs the company folder itself to remain,
            // otherwise GetFiles would throw.
            Assert.Empty(Files(301));
        }

        [Fact]
        public void Style_SavedWithImageListedAndDeletedWithFiles()
        {
            Clean(302);
            var dto = new StyleDto { Name = "Kiểu A", Description = "d", ImageByte = TestData.Png(400, 400), ImageExtension = ".png" };
            // SaveStyle takes (dto, user, companyId), the opposite order to SaveColor.
            new ColorStyleProvider().SaveStyle(dto, "u", 302);

            var s = new ColorStyleProvider().GetAllStyle(302).Single();
            Assert.Equal(dto.Id + " Kiểu A d", string.Join(" ", s.Id, s.Name, s.Description));
            Assert.Equal(Link + "302/Style/Thumb/" + s.ImageName + " " + Link + "302/Style/Detail/" + s.ImageName, s.ImageThumbPath + " " + s.ImageDetailPath);
            Assert.Equal(dto.ImageByte, File.ReadAllBytes(Dir(302, "Style", "Detail") + s.ImageName));
            // A square 400x400 image gives a 150x150 thumbnail.
            Assert.Equal("150x150", Size(Dir(302, "Style", "Thumb") + s.ImageName));

            new ColorStyleProvider().DeleteStyle(new List<int> { dto.Id }, 302);
            Assert.Empty(new ColorStyleProvider().GetAllStyle(302));
            Assert.False(ItemExists(dto.Id));
            Assert.Empty(Files(302));
        }

        [Fact]
        public void Matrix_DotsReplaceTheCompanysPairs()
        {
            Clean(303);
            var p = new ColorStyleProvider();
            ColorDto c1 = new ColorDto { Name = "c1" }, c2 = new ColorDto { Name = "c2" };
            StyleDto s1 = new StyleDto { Name = "s1" }, s2 = new StyleDto { Name = "s2" };
            // These are saved without images; only the ids matter for building matrix points.
            p.SaveColor(c1, 303, "u"); p.SaveColor(c2, 303, "u"); p.SaveStyle(s1, "u", 303); p.SaveStyle(s2, "u", 303);
            Func<int, int, string> dot = (c, s) => c + "-" + s;
            // GetAllColorStyle takes no company, so pairs are filtered to this test's colors; the
            // expected strings assume ids grow in save order (c1 before c2, s1 before s2).
            Func<string> matrix = () => string.Join(",", new ColorStyleProvider().GetAllColorStyle().Where(e => e.ColorId == c1.Id || e.ColorId == c2.Id)
                .OrderBy(e => e.ColorId).ThenBy(e => e.StyleId).Select(e => e.ColorName + e.StyleName));

            // Each point is "colorId-styleId"; the call stores exactly these three pairs.
            new ColorStyleProvider().UpdateMatrixColorStyle(new[] { dot(c1.Id, s1.Id), dot(c1.Id, s2.Id), dot(c2.Id, s2.Id) }, "u", 303);
            Assert.Equal("c1s1,c1s2,c2s2", matrix());

            // The call replaces the company's pairs instead of merging: c1s1 and c2s2 disappear
            // and c2s1 is added.
            new ColorStyleProvider().UpdateMatrixColorStyle(new[] { dot(c1.Id, s2.Id), dot(c2.Id, s1.Id) }, "u", 303);
            Assert.Equal("c1s2,c2s1", matrix());

            // Một điểm sai: không đổi gì
            Assert.Throws<ProviderException>(() => new ColorStyleProvider().UpdateMatrixColorStyle(new[] { dot(c1.Id, s1.Id), "x" }, "u", 303));
            // One malformed point rejects the whole call, so the valid c1-s1 point in the same
            // call is not stored either.
            Assert.Equal("c1s2,c2s1", matrix());

            // Màu hay kiểu của công ty khác: từ chối, không đổi gì
            Clean(307);
            ColorDto fc = new ColorDto { Name = "f" }; StyleDto fs = new StyleDto { Name = "f" };
            p.SaveColor(fc, 307, "u"); p.SaveStyle(fs, "u", 307);
            // Points naming another company's color or style are refused, and no pair for them is
            // stored.
            foreach (var bad in new[] { dot(fc.Id, s1.Id), dot(c1.Id, fs.Id) })
                Assert.Throws<ProviderException>(() => new ColorStyleProvider().UpdateMatrixColorStyle(new[] { bad }, "u", 303));
            Assert.Equal("c1s2,c2s1", matrix());
            Assert.DoesNotContain(new ColorStyleProvider().GetAllColorStyle(), e => e.ColorId == fc.Id);

            // Xóa kiểu thì bỏ cặp của nó
            new ColorStyleProvider().DeleteStyle(new List<int> { s1.Id }, 303);
            // Deleting s1 also removes the c2-s1 pair.
            Assert.Equal("c1s2", matrix());
        }

        [Fact]
        public void NewUploadReplacesOldFiles_EditKeepsTheItem()
        {
            Clean(304);
            var dto = new ColorDto { Name = "R304 a", ImageByte = TestData.Png(300, 300), ImageExtension = ".png" };
            new ColorStyleProvider().SaveColor(dto, 304, "u");
            var old = new ColorStyleProvider().GetAllColor(304).Single().ImageName;
            // Editing with the same Id and a new upload; the item keeps its Id, and the old image
            // files are removed.
            new ColorStyleProvider().SaveColor(new ColorDto { Id = dto.Id, Name = "R304 b", Value = "v", ImageName = old, ImageByte = TestData.Png(200, 100), ImageExtension = ".png" }, 304, "u2");

            var now = new ColorStyleProvider().GetAllColor(304).Single();
            Assert.Equal(dto.Id + " R304 b v", string.Join(" ", now.Id, now.Name, now.Value));
            // Ảnh cũ (chi tiết và thu nhỏ) bị xóa
            Assert.Equal(new[] { Dir(304, "Color", "Detail") + now.ImageName, Dir(304, "Color", "Thumb") + now.ImageName }, Files(304).OrderBy(f => f));
            // 200x100 scales to 150 wide, so the height is 75.
            Assert.Equal("150x75", Size(Dir(304, "Color", "Thumb") + now.ImageName));

            // Sửa không có ảnh mới: giữ ảnh cũ
            new ColorStyleProvider().SaveColor(new ColorDto { Id = dto.Id, Name = "R304 c" }, 304, "u3");
            Assert.Equal(now.ImageName, new ColorStyleProvider().GetAllColor(304).Single().ImageName);
        }

        [Fact]
        public void Listing_IsPerCompanyAndPaged_OtherCompanysRowsUntouched()
        {
            Clean(305); Clean(306);
            var p = new ColorStyleProvider();
            ColorDto a = new ColorDto { Name = "a" }, other = new ColorDto { Name = "x" };
            var otherStyle = new StyleDto { Name = "x" };
            // Three colors and three styles for 305, plus one of each for 306 to prove the two
            // companies stay apart.
            foreach (var c in new[] { a, new ColorDto { Name = "b" }, new ColorDto { Name = "c" } }) p.SaveColor(c, 305, "u");
            foreach (var name in new[] { "a", "b", "c" }) p.SaveStyle(new StyleDto { Name = name }, "u", 305);
            p.SaveColor(other, 306, "u"); p.SaveStyle(otherStyle, "u", 306);

            Func<IEnumerable<string>, string> names = l => string.Join(" ", l);
            var r = new ColorStyleProvider();
            // Expected "a b c|b|b c|": full list; (1,1) skips one and takes one, giving "b"; (1)
            // skips one and returns the rest; a color without an image has an empty thumb path, so
            // the string ends in "|".
            Assert.Equal("a b c|b|b c|", string.Join("|", names(r.GetAllColor(305).Select(e => e.Name)), names(r.GetAllColor(305, 1, 1).Select(e => e.Name)),
                names(r.GetAllStyle(305, 1).Select(e => e.Name)), r.GetAllColor(305)[0].ImageThumbPath));

            // Kiểu của công ty khác: lưu thành kiểu mới của công ty này
            var copy = new StyleDto { Id = otherStyle.Id, Name = "y" };
            // Saving with another company's Id creates a new row for 305 and writes the new Id
            // back, leaving the original untouched.
            new ColorStyleProvider().SaveStyle(copy, "u", 305);
            Assert.NotEqual(otherStyle.Id, copy.Id);
            var colorCopy = new ColorDto { Id = other.Id, Name = "y" };
            new ColorStyleProvider().SaveColor(colorCopy, 305, "u");
            Assert.NotEqual(other.Id, colorCopy.Id);

            // other.Id belongs to 306, so only "a" is removed; the same holds for the style.
            new ColorStyleProvider().DeleteColor(new List<int> { other.Id, a.Id }, 305);
            new ColorStyleProvider().DeleteStyle(new List<int> { otherStyle.Id }, 305);
            r = new ColorStyleProvider();
            // 305 now has b, c and the copied "y"; 306 still has its own color and style.
            Assert.Equal("b c y|x|x", string.Join("|", names(r.GetAllColor(305).Select(e => e.Name)), r.GetAllColor(306).Single().Name, r.GetAllStyle(306).Single().Name));
        }
    }
}
