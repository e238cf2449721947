/*
 * Tests the web config provider for several company ids, each test owning its own id so that files
 * and rows do not collide. Setup clears the company's upload folder and sitemap copies, adds a
 * fresh WebConfig, removes stale SEO and Company rows, then applies the test's column changes and
 * extra rows. The tests then check the links built for stored files, the saving of fields, files
 * and sitemaps, the refusals that must leave the row unchanged, and the encoded connection info.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using CALVARA.DataTransferObjects.Admin.Config;
using CALVARA.Entity;
using Xunit;
using File = System.IO.File;

namespace CALVARA.Provider.Tests
{
    public class WebConfigProviderTests
    {
        /// <summary>
        /// Used only to compute the expected encoded value in
        /// GetConnection_GivesFreeDayAndConnectionStringEncodedWithIt.
        /// </summary>
        static readonly string Conn = ConfigurationManager.ConnectionStrings["CALVARAConnectionString"].ConnectionString;

        // Xóa file cũ của công ty, thêm WebConfig đang dùng thử, sửa vài cột và thêm dòng tùy ý (Company, CompanyDomain, SEO)
        static int Setup(int companyId, Action<WebConfig> set, params object[] rows)
        {
            // Files written by earlier runs are removed first, so the file assertions check only
            // the files written in this run.
            if (Directory.Exists(TestData.BaseDir + "Upload/" + companyId)) Directory.Delete(TestData.BaseDir + "Upload/" + companyId, true);
            File.Delete(TestData.BaseDir + companyId + "-sitemap.xml");
            File.Delete("/tmp/calvara-ftp/" + companyId + "-sitemap.xml");
            var id = TestData.AddWebConfig(companyId).Id;
            using (var factory = TestData.Db())
            {
                var db = factory.Get();
                db.Set<SEO>().RemoveRange(db.Set<SEO>().Where(e => e.CompanyId == companyId));
                db.Set<Company>().RemoveRange(db.Set<Company>().Where(e => e.Id == companyId));
                // Stale rows are saved away first. Then the set callback changes the tracked
                // WebConfig, and the second SaveChanges stores those changes together with the
                // extra rows.
                db.SaveChanges();
                set(db.Set<WebConfig>().Find(id));
                foreach (var row in rows) db.Add(row);
                db.SaveChanges();
            }
            return id;
        }

        [Fact]
        public void Read_GivesLinksTagsKeyAndTemplateConfig()
        {
            Setup(700, c => { c.WebIcon = "700-favicon.ico"; c.Background = "bg.png"; c.TemplateConfigBy = "Domain"; c.LinkGoPublic = "http://site700.localhost"; });
            var provider = new WebConfigProvider();

            // GetAll returns one entry per WebConfig, and its LinkTrangChu is expected to equal
            // LinkGoPublic.
            var info = Assert.Single(provider.GetAll(700));
            Assert.Equal("http://site700.localhost", info.LinkTrangChu);
            var detail = provider.GetByCompany(700);
            // Stored file names become links under the static host, in Upload/{company}/Icon or
            // Upload/{company}/Background.
            Assert.Equal("http://static.localhost/Upload/700/Icon/700-favicon.ico", detail.WebIcon);
            Assert.Equal("http://static.localhost/Upload/700/Background/bg.png", detail.BackgroundLink);
            // With no licence set, the detail DTO gives an empty Keys, while GetKeyByCompany below
            // gives null.
            Assert.Equal("", detail.Keys);
            var header = provider.GetHeaderConfigByCompany(700);
            Assert.Equal(detail.WebIcon, header.Favicon);
            // The full favicon markup repeats the same link twice, once as a shortcut icon and
            // once as an icon.
            Assert.Equal("<link href='" + detail.WebIcon + "' rel='shortcut icon' type='image/x-icon' /><link href='" + detail.WebIcon + "' rel='icon' type='image/ico' />", header.FaviconFullTag);
            Assert.Null(provider.GetKeyByCompany(700));
            Assert.Equal("Domain", provider.GetTemplateConfigByByCompany(700));
        }

        [Fact]
        public void Read_ColourBackgroundHasNoLink_UnknownCompanyReadsNull()
        {
            // A background stored as a colour code produces no image link.
            Setup(701, c => c.Background = "#ff0000");
            Assert.Null(new WebConfigProvider().GetByCompany(701).BackgroundLink);

            var provider = new WebConfigProvider();
            // Company 799 has no WebConfig, so the single-item reads give null and the list read
            // is empty.
            Assert.Null(provider.GetByCompany(799));
            Assert.Null(provider.GetHeaderConfigByCompany(799));
            Assert.Empty(provider.GetAll(799));
        }

        [Fact]
        public void Update_SavesFieldsIconBackgroundAndUploadedSiteMap()
        {
            var id = Setup(702, c => { });
            // These byte arrays must come back unchanged from the files that Update writes.
            byte[] icon = TestData.Png(16, 16), background = TestData.Png(40, 30), siteMap = Encoding.UTF8.GetBytes("<urlset/>");
            new WebConfigProvider().Update(new WebConfigDetailDto
            {
                Id = id, GoogleAnalitics = "UA-702", PreTemplate = "Blue", LinkGoPublic = "http://site702.localhost", UseTrash = true,
                BackgroundExtension = ".png", ImageByte = icon, BackgroundByte = background, SiteMapByte = siteMap
            }, "tester", 702);

            var saved = new WebConfigProvider().GetByCompany(702);
            Assert.Equal(("UA-702", "Blue", "http://site702.localhost", true), (saved.GoogleAnalitics, saved.PreTemplate, saved.LinkGoPublic, saved.UseTrash));
            // The stored background name is the WebConfig id plus the supplied extension.
            Assert.Equal(id + ".png", saved.Background);
            Assert.Equal(icon, File.ReadAllBytes(TestData.BaseDir + "Upload/702/Icon/702-favicon.ico"));
            Assert.Equal(background, File.ReadAllBytes(TestData.BaseDir + "Upload/702/Background/" + id + ".png"));
            // An uploaded sitemap is written to the base folder as {company}-sitemap.xml.
            Assert.Equal(siteMap, File.ReadAllBytes(TestData.BaseDir + "702-sitemap.xml"));
        }

        [Fact]
        public void Update_AutoSiteMap_WritesCompanyPublicLinksAndUploadsByFtp()
        {
            var id = Setup(703, c => { },
                new SEO { CompanyId = 703, SEOURL = "/tin-tuc-703", CreateDate = DateTime.Now },
                new SEO { CompanyId = 703, SEOURL = "/san-pham-703", CreateDate = DateTime.Now });
            new WebConfigProvider().Update(new WebConfigDetailDto { Id = id, LinkGoPublic = "http://site703.localhost/", AutoUpdateSiteMap = true }, "tester", 703);

            var xml = File.ReadAllText(TestData.BaseDir + "Upload/703/703-sitemap.xml");
            var locs = System.Xml.Linq.XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "loc").Select(e => e.Value);
            // The site root comes first and is followed by the SEO URLs, in an order that differs
            // from the order the rows were inserted.
            Assert.Equal(new[] { "http://site703.localhost/", "http://site703.localhost/san-pham-703", "http://site703.localhost/tin-tuc-703" }, locs);
            // The copy in the FTP folder must match the file written under the company's upload
            // folder.
            Assert.Equal(xml, File.ReadAllText("/tmp/calvara-ftp/703-sitemap.xml"));
        }

        [Fact]
        public void Update_RefusesLicenceKeyBlankSiteUrlAndUnsafeExtension_StoringNothing()
        {
            var id = Setup(704, c => c.GoogleAnalytics = "old", new Company { Id = 704 }, new CompanyDomain { CompanyId = 704, Domain = "Site704.localhost" });

            // Each of the three calls tries to change GoogleAnalitics. The final check shows it is
            // still "old", so a refused update stores none of its fields.
            var ex = Assert.Throws<ProviderException>(() => new WebConfigProvider().Update(new WebConfigDetailDto { Id = id, GoogleAnalitics = "new", Keys = "k1|k2", Years = 1 }, "tester", 704));
            Assert.Equal("License không đúng", ex.Message);
            ex = Assert.Throws<ProviderException>(() => new WebConfigProvider().Update(new WebConfigDetailDto { Id = id, GoogleAnalitics = "new", LinkGoPublic = "", AutoUpdateSiteMap = true }, "tester", 704));
            Assert.Contains("Domain is blank", ex.Message);
            // An extension containing a path is refused before any background file is written.
            Assert.Throws<ProviderException>(() => new WebConfigProvider().Update(new WebConfigDetailDto { Id = id, GoogleAnalitics = "new", BackgroundExtension = "/../../x.png", BackgroundByte = TestData.Png(4, 4) }, "tester", 704));

            var saved = new WebConfigProvider().GetByCompany(704);
            Assert.Equal(("", null, null, "old"), (saved.Keys, saved.RegisDate, saved.ExperDate, saved.GoogleAnalitics));
        }

        [Fact]
        public void GetConnection_GivesFreeDayAndConnectionStringEncodedWithIt()
        {
            var dto = new WebConfigProvider().GetConnection();
            Assert.Equal(30, dto.FreeDay);
            Assert.DoesNotContain("Password", dto.Id);
            // The Id is the connection string encoded with the FreeDay value. The check against 29
            // shows the result depends on that value.
            Assert.Equal(CALVARA.Library.Ultility.EnCode(Conn, 30), dto.Id);
            Assert.NotEqual(CALVARA.Library.Ultility.EnCode(Conn, 29), dto.Id);
        }
    }
}
