/*
 * Integration tests that drive CategoryProvider against a real database and the upload folder.
 * Each test uses its own company numbers and first calls Reset to wipe that company's rows, so
 * reruns start clean. They cover paged listing, option-tag rendering, slugged SEO links, image
 * replacement, validation refusals and the trash and restore cycle.
 */
using System;
using System.Collections.Generic;
using File = System.IO.File;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CALVARA.Provider.Tests
{
    public class CategoryProviderTests
    {
        /// <summary>
        /// Opens a fresh context on each call, so every check reads committed rows rather than
        /// entities cached by an earlier context.
        /// </summary>
        private static VITselneriaITEntities Db() =>
            TestData.Db().Get();

        private static void Reset(int company, bool? useTrash = null)
        {
            // Raw SQL clears the rows by CompanyId; the double-quoted identifiers keep the
            // mixed-case names exact.
            using (var db = Db())
                db.Database.ExecuteSqlRaw("delete from \"Item\" where \"CompanyId\" = {0}; delete from \"SEO\" where \"CompanyId\" = {0}; " +
                                          "delete from \"WebConfig\" where \"CompanyId\" = {0}", company);
            // WebConfig is re-added only when useTrash is given; otherwise the company has no
            // WebConfig row.
            if (useTrash.HasValue) TestData.AddWebConfig(company, useTrash.Value);
        }

        /// <summary>
        /// Fills a CategoryInfoDto with defaults (language vi, type ART, published, .png, an HTML
        /// description) and saves it as tester. It returns the same DTO because Save writes the new
        /// ID back into it; passing an id updates that category instead.
        /// </summary>
        private static CategoryInfoDto Save(int company, string title, int id = 0, int? parent = null, string type = "ART",
                                            bool published = true, byte[] image = null, string lang = "vi", string oldImage = null, string description = "<b>Mô tả</b>")
        {
            var dto = new CategoryInfoDto { ID = id, LanguageId = lang, Title = title, Description = description, TypeId = type, ParentId = parent,
                                            Published = published, ImageByte = image, ImageExtension = ".png", ImageName = oldImage };
            new CategoryProvider().Save(dto, "tester", company, true);
            return dto;
        }

        /// <summary>
        /// Builds the expected disk path of a stored image: company 102 and name x.png give BaseDir
        /// + Upload/102/Category/x.png.
        /// </summary>
        private static string ImageFile(int company, string name) => TestData.BaseDir + "Upload/" + company + "/Category/" + name;

        /// <summary>
        /// Rows are in Id order, so index 0 is the first saved category's link.
        /// </summary>
        private static List<SEO> Seo(int company)
        {
            using (var db = Db()) return db.Set<SEO>().Where(e => e.CompanyId == company).OrderBy(e => e.Id).ToList();
        }

        private static List<int> Ids(params int[] ids) => ids.ToList();

        [Fact]
        public void Listing_PagedDescendantsWithImagesViewsAndOptionTree()
        {
            // Builds a tree: root has child, child has an unpublished grandchild, other is a
            // second root, and a PRO category sits beside them.
            Reset(101);
            var root = Save(101, "Gốc").ID;
            var child = Save(101, "Con", parent: root, image: TestData.Png(4, 4)).ID;
            Save(101, "Cháu", parent: child, published: false);
            var other = Save(101, "Khác").ID;
            Save(101, "Sản phẩm", type: "PRO");
            // Views come from an ItemView row that shares the category's Id; child gets 7.
            using (var db = Db()) { db.Set<ItemView>().Add(new ItemView { Id = child, Views = 7 }); db.SaveChanges(); }

            int total;
            // The last two arguments cap the page at one row. Total still counts both descendants
            // of root, child and the unpublished grandchild, giving 2.
            var page = new CategoryProvider().GetByParentAndTypeId(101, root, "ART", "vi", out total, 1, 1);
            Assert.Equal(2, total);
            var dto = Assert.Single(page);
            Assert.Equal(new[] { child, 7 }, new[] { dto.ID, dto.Views });
            Assert.Equal("http://static.localhost/Upload/101/Category/" + dto.ImageName, dto.ImagePath);
            // With no parent, all four ART categories count, including the unpublished one, while
            // the PRO one is left out.
            new CategoryProvider().GetByParentAndTypeId(101, null, "ART", "vi", out total);
            Assert.Equal(4, total);

            // GetByTypeId drops the unpublished grandchild, leaving root, child and other.
            var published = new CategoryProvider().GetByTypeId(101, null, "ART", "vi").OrderBy(c => c.ID).ToList();
            Assert.Equal(new[] { root, child, other }, published.Select(c => c.ID));
            Assert.Contains(new CategoryProvider().GetCategoryTypeAll(), t => t.Id == "PRO");

            var provider = new CategoryProvider();
            // Flat mode indents each level with three &nbsp; and marks the selected id. The
            // expected text encodes á as &#225; but leaves ố unchanged.
            Assert.Equal("<option value=" + root + " >Gốc</option><option value=" + child + " selected=selected>&nbsp;&nbsp;&nbsp;Con</option><option value=" + other + " >Kh&#225;c</option>",
                         provider.GenTagOption(published, null, selected: child));
            // Group mode turns a root that has children into an optgroup label with no option of
            // its own, and writes childless roots as plain options. The spacing differs from flat
            // mode and must match exactly.
            Assert.Equal("<optgroup label='Gốc'><option value=" + child + " selected=selected >&nbsp;&nbsp;&nbsp;Con</option></optgroup><option value=" + other + "  >Kh&#225;c</option>",
                         provider.GenTagOption(published, null, group: true, selected: child));
            // Tiêu đề có dấu nháy, thẻ HTML: được mã hóa
            var marked = new List<CategorySimpleDto> { new CategorySimpleDto { ID = 1, Title = "'A'" }, new CategorySimpleDto { ID = 2, ParentId = 1, Title = "<b>\"B\"" } };
            // The encoding covers the optgroup label as well as the option text.
            Assert.Equal("<optgroup label='&#39;A&#39;'><option value=2  >&nbsp;&nbsp;&nbsp;&lt;b&gt;&quot;B&quot;</option></optgroup>", provider.GenTagOption(marked, null, group: true));
            Assert.Equal("<option value=1 >&#39;A&#39;</option><option value=2 >&nbsp;&nbsp;&nbsp;&lt;b&gt;&quot;B&quot;</option>", provider.GenTagOption(marked, null));
        }

        [Fact]
        public void Save_CreatesAddsLanguageUpdatesImageAndSeoLink()
        {
            Reset(102);
            // The image bytes are stored under a generated file name, which GetById returns as
            // ImageName.
            var first = Save(102, "Tin Tức", image: TestData.Png(8, 8));
            var read = new CategoryProvider().GetById(first.ID, "vi", 102);
            Assert.Equal("Tin Tức", read.Title);
            Assert.True(File.Exists(ImageFile(102, read.ImageName)));
            // The slug is the lowercased title without diacritics and with hyphens for spaces: Tin
            // Tức gives /tin-tuc, and a repeated title gets /tin-tuc-0.
            Save(102, "Tin Tức");
            Assert.Equal(new[] { "/tin-tuc", "/tin-tuc-0" }, Seo(102).Select(s => s.SEOURL));
            // The internal URL carries the category id and its slug.
            Assert.Equal("/article/articles/category/" + first.ID + "/tin-tuc", Seo(102)[0].URL);

            // Saving the existing ID under LanguageId en adds a title readable with en.
            new CategoryProvider().Save(new CategoryInfoDto { ID = first.ID, LanguageId = "en", Title = "News", TypeId = "ART" }, "tester", 102, false);
            Assert.Equal("News", new CategoryProvider().GetById(first.ID, "en", 102).Title);

            // New bytes sent with the old ImageName delete the old file and store a new name, and
            // the slug follows the title to /tin-moi.
            Save(102, "Tin Mới", id: first.ID, image: TestData.Png(8, 8), oldImage: read.ImageName);
            var updated = new CategoryProvider().GetById(first.ID, "vi", 102);
            Assert.Equal("Tin Mới", updated.Title);
            Assert.False(File.Exists(ImageFile(102, read.ImageName)));
            Assert.True(File.Exists(ImageFile(102, updated.ImageName)));
            Assert.Equal("/tin-moi", Seo(102).Single(s => s.RefItem == first.ID).SEOURL);

            // MetaDescription is the description with its tags stripped, so <i>Khác</i> gives
            // Khác.
            Save(102, "Tin Mới", id: first.ID, description: "<i>Khác</i>");
            Assert.Equal("Khác", Seo(102).Single(s => s.RefItem == first.ID).MetaDescription);
        }

        [Fact]
        public void Save_RefusesTypeChangeInUseAndCycles_DeleteRefusesNonEmpty()
        {
            Reset(103);
            var a = Save(103, "A").ID;
            var b = Save(103, "B", parent: a).ID;
            // A live article in b makes b non-empty, and through b makes a non-empty too.
            var article = new Article { Item = new Item { CompanyId = 103, CreateDate = DateTime.Now }, CategoryId = b, DisplayDate = DateTime.Now };
            using (var db = Db()) { db.Add(article); db.SaveChanges(); }

            // Changing b's type is refused while b holds the article.
            Assert.Contains("đổi Type", Assert.Throws<ProviderException>(() => Save(103, "B", id: b, parent: a, type: "PRO")).Message);
            Assert.Contains("chính nó", Assert.Throws<ProviderException>(() => Save(103, "A", id: a, parent: a)).Message);
            // Taking the descendant b as parent would close a cycle from a to b and back.
            Assert.Contains("vòng", Assert.Throws<ProviderException>(() => Save(103, "A", id: a, parent: b)).Message);
            // Deleting a is refused because its child b is non-empty.
            Assert.Contains("không rỗng", Assert.Throws<ProviderException>(() => new CategoryProvider().Delete(Ids(a), "tester", 103, true)).Message);
            Assert.Contains("không rỗng", Assert.Throws<ProviderException>(() => new CategoryProvider().Delete(Ids(b), "tester", 103, true)).Message);

            // Once the article's Item is soft-deleted it no longer blocks the type change.
            using (var db = Db()) db.Database.ExecuteSqlRaw("update \"Item\" set \"HasDeleted\" = true where \"Id\" = {0}", article.Id);
            Save(103, "B", id: b, parent: a, type: "PRO");
            Assert.Equal("PRO", new CategoryProvider().GetById(b, "vi", 103).TypeId);
        }

        [Fact]
        public void Delete_ClearsWithoutTrash_BinsWithTrash_RestoreWaitsForParent()
        {
            // With UseTrash off, deleting removes the Item row and the image file outright.
            Reset(104, false);
            var gone = Save(104, "Xóa", image: TestData.Png(4, 4)).ID;
            var image = new CategoryProvider().GetById(gone, "vi", 104).ImageName;
            new CategoryProvider().Delete(Ids(gone), "tester", 104, true);
            using (var db = Db()) Assert.False(db.Set<Item>().Any(e => e.Id == gone));
            Assert.False(File.Exists(ImageFile(104, image)));

            // With UseTrash on, both deletes land in the bin, whichever value the last argument
            // has.
            Reset(105, true);
            var parent = Save(105, "Cha").ID;
            var child = Save(105, "Con", parent: parent).ID;
            new CategoryProvider().Delete(Ids(child), "tester", 105, true);
            new CategoryProvider().Delete(Ids(parent), "tester", 105, false);
            int total;
            var bin = new CategoryProvider().GetRecycleBin(105, out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { child, parent }.OrderByDescending(i => i), bin.Select(d => d.ID));
            Assert.All(bin, d => Assert.Equal("tester", d.DeleteByUser));
            // Only the parent's SEO row survives: the child, deleted with true, lost its link,
            // while the parent, deleted with false, kept it.
            Assert.Equal(new[] { parent }, Seo(105).Select(s => s.RefItem ?? 0));

            // A child can't be restored while its parent is in the bin; restoring the parent first
            // lets the child follow.
            Assert.Contains("cha đang bị xóa", Assert.Throws<ProviderException>(() => new CategoryProvider().Restore(Ids(child), "tester", 105)).Message);
            new CategoryProvider().Restore(Ids(parent), "tester", 105);
            new CategoryProvider().Restore(Ids(child), "tester", 105);
            Assert.Empty(new CategoryProvider().GetRecycleBin(105, out total));
            Assert.NotNull(new CategoryProvider().GetById(child, "vi", 105));
        }
    }
}
