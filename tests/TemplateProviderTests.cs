/*
 * Tests the template provider against a live test database and the upload folder. The helpers
 * create templates through the provider itself, wipe rows from earlier runs by template name, and
 * count the links company 2 gets for a template. Each test first calls Clean on its own template
 * names, so the tests can run in any order and repeat without clashing. The assertions cover
 * copying a template's parts, image storage, listing and paging, the soft delete, restore and hard
 * delete cycle, refusals, and the skin and module sub-lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataTransferObjects.Admin.template;
using CALVARA.Entity;
using SkiaSharp;
using Xunit;
using File = System.IO.File;

namespace CALVARA.Provider.Tests;

public class TemplateProviderTests
{
    /// <summary>
    /// Each call opens a fresh context from the test factory, so every using block sees only data
    /// already saved by earlier calls.
    /// </summary>
    static VITselneriaITEntities Db() => TestData.Db().Get();
    static List<string> L(params string[] s) => s.ToList();
    static TemplateProvider P() => new TemplateProvider();
    /// <summary>
    /// A public template is also saved as published, and the user is always "u", which the
    /// recycle-bin test later expects to see in DeleteByUser.
    /// </summary>
    static void Save(string name, bool pub = false, byte[] png = null) =>
        P().Save(new TemplateDto { TemplateName = name, IsPublic = pub, IsPublished = pub, ImageByte = png, ImageExtension = ".png" }, "u");
    /// <summary>
    /// Builds the file path of a stored template image, where folder is "Detail" or "Thumb".
    /// </summary>
    static string Img(string folder, string name) => TestData.BaseDir + "Upload/Template/" + folder + "/" + name;

    // Xóa dữ liệu lần chạy trước
    static void Clean(params string[] names)
    {
        using var db = Db();
        // The domain is the template name without its first character after "localhost:", so
        // "T8101" gives "localhost:8101". This is the same form that Links counts.
        var domains = names.Select(n => "localhost:" + n[1..]).ToList();
        // Link, domain and config rows are removed before the Template rows that they reference.
        // Items are matched to a template through ModuleConfig rows that share their Id.
        db.RemoveRange(db.Set<CompanyTemplate>().Where(e => names.Contains(e.TemplateName)));
        db.RemoveRange(db.Set<CompanyDomain>().Where(e => domains.Contains(e.Domain)));
        db.RemoveRange(db.Set<TemplateConfig>().Where(e => names.Contains(e.TemplateName)));
        db.RemoveRange(db.Set<Item>().Where(i => db.Set<ModuleConfig>().Any(m => m.Id == i.Id && names.Contains(m.TemplateName))));
        db.RemoveRange(db.Set<Template>().Where(e => names.Contains(e.TemplateName)));
        db.SaveChanges();
    }

    // Số dòng link, domain, config của công ty 2 cho giao diện
    static int Links(string n)
    {
        using var db = Db();
        var c = db.Set<Company>().Find(2);
        // Counts three kinds of row for company 2: template links, domains and template configs
        // for that domain. A template that has been saved and is active is expected to give 3, and
        // a soft-deleted one is expected to give 0.
        return c.CompanyTemplates.Count(e => e.TemplateName == n) + c.CompanyDomains.Count(e => e.Domain == "localhost:" + n[1..])
            + c.TemplateConfigs.Count(e => e.TemplateName == n && e.DomainName == "localhost:" + n[1..]);
    }

    [Fact]
    public void Save_RegistersCopiesAndStoresImage_TwiceAddsNoDuplicates()
    {
        Clean("T8101", "T8102");
        Save("T8101");
        using (var db = Db())
        {
            // Gives the source template T8101 a module with a parameter, a module config with a
            // language title and a parameter, and a component, so the copy made below has parts to
            // bring across.
            var m = new TemplateModule { TemplateName = "T8101", ModuleName = "Menu" };
            m.TemplateModuleParams.Add(new TemplateModuleParam { ParamName = "Depth", DefaultValue = "2" });
            var mc = new ModuleConfig { Item = new Item { IsPublished = true, CreateDate = DateTime.Now }, TemplateName = "T8101", ComponentPosition = "Left" };
            mc.ModuleConfigLanguages.Add(new ModuleConfigLanguage { LanguageId = "vi", Title = "Hộp" });
            mc.ModuleConfigParams.Add(new ModuleConfigParam { ParamName = "Top", Value = "5" });
            db.AddRange(m, mc, new TemplateComponent { TemplateName = "T8101", Positions = "Left" });
            db.SaveChanges();
        }
        var dto = new TemplateDto { TemplateName = "T8102", IsPublished = true, ImageByte = TestData.Png(800, 600), ImageExtension = ".png" };
        // Saves T8102 as a copy of T8101. The two trailing names are the templates to copy from.
        P().Save(dto, "u", "T8101", "T8101");
        using (var db = Db()) { db.Set<TemplateModule>().Find("T8102", "Menu").Summary = "riêng"; db.SaveChanges(); }   // cùng tên, khác mô tả: giữ
        // A second save with the same DTO must not duplicate any copied row. It must also keep the
        // local Summary set just above instead of overwriting it with the source's value.
        P().Save(dto, "u", "T8101", "T8101");

        using (var db = Db())
        {
            var t = db.Set<Template>().Find("T8102");
            // The copy is expected to get only the default skin "Empty", and the copied module
            // config points at that skin.
            Assert.Equal("Empty", Assert.Single(t.TemplateSkins).SkinName);
            Assert.Equal("Left", Assert.Single(t.TemplateComponents).Positions);
            var menu = Assert.Single(t.TemplateModules);
            Assert.Equal(("riêng", "2"), (menu.Summary, Assert.Single(menu.TemplateModuleParams).DefaultValue));
            var cfg = db.Set<ModuleConfig>().Single(e => e.TemplateName == "T8102");
            Assert.Equal(("Empty", "Hộp", "5"), (cfg.SkinName, Assert.Single(cfg.ModuleConfigLanguages).Title, Assert.Single(cfg.ModuleConfigParams).Value));
            Assert.Equal(3, Links("T8102"));
            Assert.True(File.Exists(Img("Detail", t.ImageName)));
            using var thumb = SKBitmap.Decode(Img("Thumb", t.ImageName));
            // The 800 by 600 upload is expected to give a thumbnail 448 pixels wide.
            Assert.Equal(448, thumb.Width);
        }
    }

    [Fact]
    public void Listing_CountsPagingLinksRecycleBinAndSingle()
    {
        Clean("T8201", "T8202", "T8203");
        Save("T8201", true, TestData.Png(500, 300));
        Save("T8203");
        Save("T8202");
        // T8202 is soft-deleted, so it stays in GetTemplateNames but must drop out of GetAll and
        // show up in the recycle bin.
        P().Delete(L("T8202"), "u");
        using (var db = Db())
        {
            db.AddRange(new TemplateSkin { TemplateName = "T8201", SkinName = "B" }, new TemplateModule { TemplateName = "T8201", ModuleName = "M" },
                new TemplateComponent { TemplateName = "T8201" }, new TemplatePosition { TemplateName = "T8201", PositionName = "L" });
            db.SaveChanges();
        }

        Assert.Contains("T8202", P().GetTemplateNames());
        var all = P().GetAll(out int total);
        // The out total must match the unpaged list's length.
        Assert.True(all.Count == total && all.All(t => t.TemplateName != "T8202"));
        var x = all.Single(t => t.TemplateName == "T8201");
        Assert.Equal((1, 1, 1, 1), (x.CountSkin, x.CountPosition, x.CountModules, x.CountComponent));
        Assert.Equal("http://static.localhost/Upload/Template/Thumb/" + x.ImageName, x.ImagePath);
        // T8201 must not be first, so that the paged call below with a start of IndexOf(x) and a
        // size of 1 actually tests skipping.
        Assert.True(all.IndexOf(x) > 0);
        Assert.Equal("T8201", Assert.Single(P().GetAll(out _, all.IndexOf(x), 1)).TemplateName);
        // Only T8201 was saved as public among the T82 names, so Single holds only if non-public
        // templates are left out.
        Assert.Equal(1, P().GetPublics(out _).Single(t => t.TemplateName.StartsWith("T82")).CountComponent);
        Assert.Equal("u", P().GetRecycleBin(out _).Single(t => t.TemplateName == "T8202").DeleteByUser);
        // The list gives the Thumb image path, while GetSingle gives the Detail image path of the
        // same file name.
        Assert.Equal("http://static.localhost/Upload/Template/Detail/" + x.ImageName, P().GetSingle("T8201").ImagePath);
    }

    [Fact]
    public void LifeCycle_SoftDeleteReviveRestorePublishAndHardDelete()
    {
        Clean("T8301");
        Save("T8301", false, TestData.Png(500, 300));
        var image = P().GetSingle("T8301").ImageName;
        // Deleting with a user name is a soft delete: the row stays with HasDeleted set, and all
        // three company links are removed.
        P().Delete(L("T8301"), "admin");
        Assert.True(P().GetSingle("T8301").HasDeleted);
        Assert.Equal(0, Links("T8301"));
        // Saving a soft-deleted template again brings it back to the active state.
        Save("T8301");
        Assert.False(P().GetSingle("T8301").HasDeleted);

        P().Delete(L("T8301"), "admin");
        // Restoring must rebuild all three links, unlike the revive by save above, which is
        // checked only for HasDeleted.
        P().Resore(L("T8301"), "u");
        Assert.False(P().GetSingle("T8301").HasDeleted);
        Assert.Equal(3, Links("T8301"));

        P().ChangePublished(L("T8301"), true);
        P().ChangePublic("T8301", true);
        Assert.True(P().GetSingle("T8301") is { IsPublished: true, IsPublic: true });

        // Deleting without a user name removes the row for good and also deletes its thumbnail
        // file.
        P().Delete(L("T8301"));
        Assert.Null(P().GetSingle("T8301"));
        Assert.False(File.Exists(Img("Thumb", image)));
    }

    [Fact]
    public void Refused_UsedByOtherCompany_PublicInUse_NameWithoutDigits()
    {
        Clean("T8401");
        Save("T8401", true);
        using (var db = Db())
        {
            // Company 601 is created only if it is missing, so repeated runs do not insert it
            // twice.
            if (db.Set<Company>().Find(601) == null) db.Add(new Company { Id = 601 });
            db.Add(new CompanyTemplate { CompanyId = 601, TemplateName = "T8401" });
            db.Set<Template>().Find("T8401").Using = true;
            db.SaveChanges();
        }
        // A link to another company blocks the delete, and Using blocks making the template
        // private. The next assertion checks that neither refused call changed anything.
        Assert.Throws<ProviderException>(() => P().Delete(L("T8401"), "u"));
        Assert.Throws<ProviderException>(() => P().ChangePublic("T8401", false));
        Assert.True(P().GetSingle("T8401") is { HasDeleted: false, IsPublic: true } && Links("T8401") == 3);

        // A name with no digits is rejected with FormatException before any row is stored.
        Assert.Throws<FormatException>(() => Save("TNoDigits"));
        Assert.Null(P().GetSingle("TNoDigits"));
    }

    [Fact]
    public void Skins_SavedUpdatedListedAndDeleted()
    {
        Clean("T8501", "T8502");
        Save("T8501");
        Save("T8502");
        // Saving S8501a twice on T8501 updates it, so the final summary is "b" and T8501 ends with
        // 2 skins. The same skin name on T8502 is a separate row.
        foreach (var (tpl, skin, sum) in new[] { ("T8501", "S8501a", "a"), ("T8501", "S8501a", "b"), ("T8501", "S8501b", ""), ("T8502", "S8501a", "") })
            P().SaveTemplateSkin(new TemplateSkinDto { TemplateName = tpl, SkinName = skin, Summary = sum }, "u");

        Assert.Equal((2, 2), (P().GetAllTemplateSkin("T8501", out int total).Count, total));
        Assert.Equal("b", P().GetTemplateSkinSingle("S8501a", "T8501").Summary);
        P().ResoreTemplateSkin(L("S8501a"));

        // When a template name is passed, only that template's skin is deleted, and T8501's S8501a
        // survives.
        P().DeleteTemplateSkin(L("S8501a"), "T8502");
        Assert.Null(P().GetTemplateSkinSingle("S8501a", "T8502"));
        Assert.NotNull(P().GetTemplateSkinSingle("S8501a", "T8501"));
        // When no template name is passed, S8501b is still removed from T8501.
        P().DeleteTemplateSkin(L("S8501b"));
        Assert.Null(P().GetTemplateSkinSingle("S8501b", "T8501"));
    }

    [Fact]
    public void Modules_SavedListedFoundAndDeleted_ViewsDistinct()
    {
        Clean("T8601");
        Save("T8601");
        // The second Menu save updates the first one's source and summary, so the template ends
        // with two modules.
        foreach (var (mod, src, sum) in new[] { ("Menu", "a.ascx", "s"), ("Menu", "b.ascx", "s2"), ("Banner", "c.ascx", "") })
            P().SaveTemplateModule(new TemplateModuleInfoDto { TemplateName = "T8601", ModuleName = mod, ModuleSource = src, Summary = sum });
        using (var db = Db())
        {
            db.Add(new TemplateModuleParam { TemplateName = "T8601", ModuleName = "Menu", ParamName = "Depth" });
            // "List" is added twice on purpose: GetViewByComponent is expected to return each view
            // once, in the order Grid then List.
            foreach (var v in new[] { "List", "List", "Grid" })
                db.Add(new TemplateComponent { TemplateName = "T8601", ComponentName = "News", ViewName = v });
            db.SaveChanges();
        }

        var info = P().GetTemplateModuleInfo("T8601", out int total);
        Assert.Equal((2, 1), (total, info.Single(m => m.ModuleName == "Menu").CountParam));
        Assert.Equal("Menu - b.ascx", P().GetModuleSourceByTemplate("T8601").Single(m => m.ModuleName == "Menu").Summary);
        // The lower-case and upper-case keys are expected to still find the module saved as T8601
        // and Menu.
        Assert.Equal("b.ascx", P().GetTemplateModuleById("t8601", "MENU").ModuleSource);
        Assert.Equal(new[] { "Grid", "List" }, P().GetViewByComponent("T8601", "News"));

        P().DeleteTemplateModule(L("Menu"), "T8601");
        Assert.Equal("Banner", Assert.Single(P().GetModuleByTemplate("T8601")).ModuleName);
    }
}
