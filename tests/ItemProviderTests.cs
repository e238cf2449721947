/*
 * Exercises ItemProvider against the test database: publishing, ordering, delete flags, hard
 * deletes, quick uploads for each item type, item gallery images and the trial item limit. Seed
 * gives each test a fresh set of published items with Orders 5, so order changes show up as 6 or
 * 4. Every test passes a company id, and several check that calls made for a different company
 * leave rows untouched. The last two tests drive BeginWork and RollBack on one provider to show
 * that a refused or failed save can be discarded before the provider is used again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;
using SkiaSharp;
using Xunit;
using File = System.IO.File;
using static CALVARA.Provider.ProviderBase;

namespace CALVARA.Provider.Tests
{
    public class ItemProviderTests
    {
        // count item đã đăng của công ty (Orders 5), item đầu là nhóm
        static List<int> Seed(int companyId, int count)
        {
            // Clears the company's items first, so re-running a test starts from the same rows.
            using (var f = TestData.Db())
            {
                var dal = new ItemDAL(f);
                dal.Delete(e => e.CompanyId == companyId);
                // The first item gets a new Category, making it the group that QuickSave calls
                // later use as their category id.
                var items = Enumerable.Range(0, count).Select(i => new Item { CompanyId = companyId, IsPublished = true, Orders = 5, Category = i == 0 ? new Category() : null }).ToList();
                items.ForEach(dal.Add);
                f.Get().SaveChanges();
                // Ids are assigned by SaveChanges, so they are read only after it.
                return items.Select(i => i.Id).ToList();
            }
        }

        /// <summary>
        /// Each helper opens its own DAL context, so it reads what was committed, not what a
        /// provider still holds.
        /// </summary>
        static Item Load(int id) { using (var f = TestData.Db()) return new ItemDAL(f).GetById(id); }
        static int Count(int companyId) { using (var f = TestData.Db()) return new ItemDAL(f).GetAll().Count(e => e.CompanyId == companyId); }
        /// <summary>
        /// One 2x2 PNG with its matching extension; QuickSave takes parallel arrays of bytes and
        /// extensions.
        /// </summary>
        static readonly byte[][] Png = { TestData.Png(2, 2) };
        static readonly string[] Ext = { ".png" };

        [Fact]
        public void ItemState_PublishOrderDeleteFlagAndDeletes()
        {
            var ids = Seed(201, 3);
            var p = new ItemProvider();
            p.ChangePublish(ids[1], false, 201, "u1");
            p.ChangePublishList(new List<int> { ids[2] }, false, 201, "u2");
            // Up raises Orders by one (5 to 6) and Down lowers it (5 to 4).
            p.ChangeOrder(ids[1], Order.Up, 201, "u3");
            p.ChangeOrder(ids[2], Order.Down, 201, "u3");
            // Delete-status changes set DeleteByUser but not ModifyByUser, which is why ids[1]
            // still shows u3 from ChangeOrder.
            Assert.True(p.ChangeDeleteStatus(ids[1], true, 201, "d1") && p.ChangeDeleteStatusList(new List<int> { ids[2] }, true, 201, "d2"));
            Item a = Load(ids[1]), b = Load(ids[2]);
            Assert.Equal("False False 6 4 True True u3 d1 d2", string.Join(" ", a.IsPublished, b.IsPublished, a.Orders, b.Orders, a.HasDeleted, b.HasDeleted, a.ModifyByUser, a.DeleteByUser, b.DeleteByUser));

            // Deletes removes the rows outright; deleting the group item also removes its
            // Category, which is looked up by the item's id.
            Assert.True(p.Deletes(new List<int> { ids[0], ids[1] }, 201));
            Assert.Null(Load(ids[0]) ?? Load(ids[1]));
            using (var f = TestData.Db()) Assert.False(f.Get().Set<Category>().Any(c => c.Id == ids[0]));
        }

        [Fact]
        public void ItemState_LeavesAnotherCompanysItemAlone()
        {
            var ids = Seed(206, 1);
            var p = new ItemProvider();
            // Every call uses company 201 for an item of 206, so none of them may change it.
            p.ChangePublish(ids[0], false, 201, "x");
            p.ChangePublishList(ids, false, 201, "x");
            p.ChangeOrder(ids[0], Order.Up, 201, "x");
            p.ChangeDeleteStatus(ids[0], true, 201, "x");
            p.ChangeDeleteStatusList(ids, true, 201, "x");
            p.Deletes(ids, 201);
            var o = Load(ids[0]);
            // ModifyByUser staying null shows that no change was even stamped.
            Assert.True(o.IsPublished && !o.HasDeleted && o.Orders == 5 && o.ModifyByUser == null);
        }

        [Fact]
        public void QuickSave_OneItemPerFileForEachType()
        {
            var cat = Seed(202, 1)[0];
            foreach (var type in new[] { "ALA", "ALI", "ALV", "DOC", "ART", "LIN", "PRO" })
                new ItemProvider().QuickSave(type, cat, Png, new[] { type == "DOC" ? ".pdf" : ".png" }, "Q202 " + type, "mo ta", "vi", 202, "u");
            using (var f = TestData.Db())
                Assert.Equal(new[] { "A Q202_ALA0.png Q202 ALA1", "I Q202_ALI0.png Q202 ALI1", "V Q202_ALV0.png Q202 ALV1", ".pdf Q202_DOC0.pdf Q202 DOC1", "Q202_ART0.png Q202 ART1", "Q202_LIN0.png Q202 LIN1", "Q202_PRO0.png Q202 PRO1" },
                    new ItemDAL(f).GetAll().Where(e => e.CompanyId == 202 && e.Id != cat).OrderBy(e => e.Id).ToList().Select(e => e.File != null
                    ? string.Join(" ", e.File.FileAudio != null ? "A" : e.File.FileVideo != null ? "V" : e.File.FileDocument?.Extension ?? "I", e.File.FileName, e.File.FileLanguages.Single().Title)
                    : e.Article != null ? e.Article.Image + " " + e.Article.ArticleLanguages.Single().Title
                    : e.Link != null ? e.Link.ImageAvatar + " " + e.Link.LinkLanguages.Single().Title : e.Product.Image + " " + e.Product.ProductLanguages.Single().Title));
            // Each type writes to its own folder under Upload (products go to Article/Thumb), and
            // every copy holds the uploaded 2x2 bytes.
            foreach (var path in new[] { "Audio/Q202_ALA0.png", "Picture/Thumb/Q202_ALI0.png", "Picture/Detail/Q202_ALI0.png", "Video/Q202_ALV0.png",
                "Document/Q202_DOC0.pdf", "Article/Thumb/Q202_ART0.png", "Article/Detail/Q202_ART0.png", "LogoBanner/Q202_LIN0.png", "Article/Thumb/Q202_PRO0.png" })
                Assert.Equal(Png[0], File.ReadAllBytes(TestData.BaseDir + "Upload/" + path));
        }

        [Fact]
        public void QuickSave_RefusesMismatchedListsAndSkipsEmptyFiles()
        {
            var cat = Seed(208, 1)[0];
            // Two images with one extension are refused with this message, and no item is added.
            Assert.Equal("Lỗi hình ảnh", Assert.Throws<ProviderException>(() => new ItemProvider().QuickSave("ART", cat, new[] { Png[0], Png[0] }, Ext, "M208", "", "vi", 208, "u")).Message);
            Assert.Equal(1, Count(208));
            // The empty byte array is skipped, so two files add only one item.
            new ItemProvider().QuickSave("ART", cat, new[] { new byte[0], Png[0] }, new[] { ".png", ".png" }, "M208", "", "vi", 208, "u");
            Assert.Equal(2, Count(208));
        }

        [Fact]
        public void ItemImages_StoredWithThumbnailListedPagedAndDeleted()
        {
            var item = Seed(203, 1)[0];
            var dto = new ItemImageDto { ItemId = item, ImageByte = TestData.Png(600, 400), ImageExtension = ".png" };
            // InsertItemImage writes the new id back into dto.Id.
            new ItemProvider().InsertItemImage(dto, 203);
            new ItemProvider().InsertItemImage(new ItemImageDto { ItemId = item, ImageByte = Png[0], ImageExtension = ".png" }, 203);

            int count;
            // Skip 0 and take 0 return every image; count always reports the total, not the page
            // size.
            var all = new ItemProvider().GetImageByItem(203, item, 0, 0, out count);
            Assert.Equal(2, count);
            Assert.All(all, e => Assert.Equal("http://static.localhost/Upload/203/Item/Thumb/" + e.ImageName, e.ImagePath));
            ItemImageDto img = all.Single(e => e.Id == dto.Id), kept = all.Single(e => e.Id != dto.Id);
            string F(string dir, ItemImageDto e) => TestData.BaseDir + "Upload/203/Item/" + dir + e.ImageName;
            Assert.Equal(dto.ImageByte, File.ReadAllBytes(F("Detail/", img)));
            // The 600-pixel-wide upload is scaled down to a 150-pixel thumbnail.
            using (var bitmap = SKBitmap.Decode(F("Thumb/", img))) Assert.Equal(150, bitmap.Width);
            // Skip 1, take 1 returns one image while count stays 2.
            Assert.Single(new ItemProvider().GetImageByItem(203, item, 1, 1, out count));
            Assert.Equal(2, count);

            // The image belongs to 203, so a call for 207 removes nothing.
            new ItemProvider().DeleteItemImage(dto.Id, 207);   // công ty khác: không xóa
            Assert.Equal(2, new ItemProvider().GetImageByItem(203, item, 0, 0, out count).Count);
            new ItemProvider().DeleteItemImage(dto.Id, 203);
            Assert.Equal(kept.Id, new ItemProvider().GetImageByItem(203, item, 0, 0, out count).Single().Id);
            // Deleting removes both files of that image and leaves the other image's files in
            // place.
            Assert.Equal(new[] { false, false, true, true }, new[] { F("Detail/", img), F("Thumb/", img), F("Detail/", kept), F("Thumb/", kept) }.Select(File.Exists));
        }

        [Fact]
        public void TrialLimit_SavesAtMaxItemRefusesOverItAndClearsCache()
        {
            // Gives company 204 the trial settings that cap it at 50 items.
            TestData.AddWebConfig(204);
            var ids = Seed(204, 50);
            // ChangeOrder must remove this company's cache entry.
            MemoryCache.Default.Set("AllDataCache204", 1, DateTimeOffset.MaxValue);
            new ItemProvider().ChangeOrder(ids[1], Order.Up, 204, "u");
            Assert.False(MemoryCache.Default.Contains("AllDataCache204"));
            new ItemProvider().QuickSave("ART", ids[0], Png, Ext, "T204", "", "vi", 204, "u");   // counted before the commit: the 51st saves

            var p = new ItemProvider();
            // Work is opened on p so that RollBack can discard the change the limit refuses before
            // p is used again.
            p.BeginWork();
            // With 51 live items, the next save is refused and the message names the 50-item
            // limit.
            Assert.Contains("50 Item", Assert.Throws<ProviderException>(() => p.ChangeOrder(ids[1], Order.Up, 204, "u")).Message);
            p.RollBack();
            // Orders 6 shows the refused second Up was dropped by RollBack and not committed with
            // this later change.
            Assert.True(p.ChangeDeleteStatus(ids[2], true, 204, "u"));   // no trial check; the refused change is dropped
            Assert.Equal("6 True", Load(ids[1]).Orders + " " + Load(ids[2]).HasDeleted);

            // After ids[2] is marked deleted only 50 items count, so the change is allowed again:
            // 6 becomes 7.
            new ItemProvider().ChangeOrder(ids[1], Order.Up, 204, "u");   // deleted items are not counted
            Assert.Equal(7, Load(ids[1]).Orders);
            // Company 205 has no trial settings, so 52 items are still allowed.
            var free = Seed(205, 52);   // no WebConfig: never limited
            new ItemProvider().ChangeOrder(free[1], Order.Up, 205, "u");
            Assert.Equal(6, Load(free[1]).Orders);
        }

        [Fact]
        public void RollBack_AfterFailedCommitLetsTheProviderSaveAgain()
        {
            var ids = Seed(209, 2);
            var p = new ItemProvider();
            p.BeginWork();
            // Category -1 does not exist, so the save fails inside the opened work.
            Assert.Throws<ProviderException>(() => p.QuickSave("ART", -1, Png, Ext, "R209", "", "vi", 209, "u"));   // no such category
            p.RollBack();
            // After RollBack the same provider saves normally.
            p.ChangeOrder(ids[1], Order.Up, 209, "u");
            Assert.Equal(6, Load(ids[1]).Orders);
            // Still only the two seeded items: nothing from the failed quick save was kept.
            Assert.Equal(2, Count(209));
        }
    }
}
