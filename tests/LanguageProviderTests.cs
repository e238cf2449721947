/*
 * Exercises LanguageProvider: saving a company's language list with an optional XML file per
 * language, reading it back in several shapes, and deleting languages. Each test first runs Reset,
 * which removes the company's language rows and its local and FTP upload folders. Saved XML must
 * show up both under TestData.BaseDir and under FtpDir at the same relative path. The tests also
 * cover unusual file keys and a file write that fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CALVARA.Provider;
using Xunit;

namespace CALVARA.Provider.Tests
{
    public class LanguageProviderTests
    {
        /// <summary>
        /// Root where uploaded copies land; paths below it mirror those under BaseDir.
        /// </summary>
        private const string FtpDir = "/tmp/calvara-ftp/";

        /// <summary>
        /// A minimal language file with one "Home" entry; the text varies so files can be told
        /// apart by bytes.
        /// </summary>
        private static byte[] Xml(string text)
        {
            return Encoding.UTF8.GetBytes("<root><item key=\"Home\">" + text + "</item></root>");
        }

        // Bỏ dữ liệu cũ của công ty: các dòng Language, file cục bộ và file trên FTP
        private static string Reset(int companyId)
        {
            // Deletes every language the company currently has, using the same provider calls the
            // tests cover.
            var provider = new LanguageProvider();
            provider.DeleteList(provider.GetLanguageByCompany(companyId).ToArray(), "test", companyId);
            // Both roots are checked first because Directory.Delete throws when a folder is
            // missing.
            foreach (var dir in new[] { TestData.BaseDir, FtpDir })
                if (Directory.Exists(dir + "Upload/" + companyId))
                    Directory.Delete(dir + "Upload/" + companyId, true);
            // Relative folder where the company's language files are written, e.g.
            // "Upload/401/Language/".
            return "Upload/" + companyId + "/Language/";
        }

        [Fact]
        public void Save_DefaultFirst_NamesFromTexts_XmlWrittenAndUploaded()
        {
            var folder = Reset(401);
            var xml = Xml("Trang chủ");
            // The default "vi" is listed last and has the only file.
            new LanguageProvider().Save(new List<string> { "en", "xx", "vi" }, new Dictionary<string, byte[]> { { "vi", xml } }, "vi", "tester", 401);

            // The default language is moved to the front; the rest keep their given order.
            Assert.Equal(new[] { "vi", "en", "xx" }, new LanguageProvider().GetLanguageByCompany(401));
            var all = new LanguageProvider().GetAllByCompany(401);
            // Known codes get display names; an unknown code such as "xx" keeps the code as its
            // name.
            Assert.Equal(new[] { "Tiếng Việt", "English", "xx" }, all.Select(l => l.Name));
            Assert.Equal(xml, File.ReadAllBytes(TestData.BaseDir + folder + "vi.xml"));
            // The same bytes are written locally and uploaded.
            Assert.Equal(xml, File.ReadAllBytes(FtpDir + folder + "vi.xml"));
        }

        [Fact]
        public void GetUsingLanguageByCompany_OneEntryPerType_UsingDefaultAndLink()
        {
            Reset(402);
            new LanguageProvider().Save(new List<string> { "vi", "en" }, new Dictionary<string, byte[]> { { "en", Xml("Home") } }, "en", "tester", 402);

            var config = new LanguageProvider().GetUsingLanguageByCompany(402);
            // One entry for every known language type, in the type list's order.
            Assert.Equal(DataSource.DataSource.LanguageTypeCollection.Select(t => t.Name), config.Select(c => c.Id));
            var en = config.Single(c => c.Id == "en");
            Assert.True(en.Using && en.Default);
            Assert.Equal("http://static.localhost/Upload/402/Language/en.xml", en.LinkXML);
            var vi = config.Single(c => c.Id == "vi");
            // vi is in use but has no file, so it has no XML link.
            Assert.True(vi.Using && !vi.Default && vi.LinkXML == null);
            Assert.DoesNotContain(config, c => c.Id != "vi" && c.Id != "en" && (c.Using || c.Default || c.LinkXML != null));

            // Đổi mặc định sang ngôn ngữ đã có
            new LanguageProvider().Save(new List<string> { "vi", "en" }, new Dictionary<string, byte[]>(), "vi", "tester", 402);
            // Saving again with a new default reorders the list and needs no new files.
            Assert.Equal(new[] { "vi", "en" }, new LanguageProvider().GetLanguageByCompany(402));
        }

        [Fact]
        public void Delete_TrueEvenWhenAbsent_DeleteListRemovesListed()
        {
            Reset(403);
            new LanguageProvider().Save(new List<string> { "vi", "en", "fr" }, new Dictionary<string, byte[]>(), "vi", "tester", 403);

            Assert.True(new LanguageProvider().Delete("fr", "tester", 403));
            // Deleting an absent language still returns true.
            Assert.True(new LanguageProvider().Delete("fr", "tester", 403));
            Assert.Equal(new[] { "vi", "en" }, new LanguageProvider().GetLanguageByCompany(403));

            // Unknown codes in the list, such as "zz", are ignored.
            new LanguageProvider().DeleteList(new[] { "en", "zz" }, "tester", 403);
            Assert.Equal(new[] { "vi" }, new LanguageProvider().GetLanguageByCompany(403));
        }

        [Fact]
        public void Save_UnsafeKeySkipped_EmptyUploadKeepsFile_UnlistedRemoved()
        {
            var folder = Reset(404);
            var old = Xml("cũ");
            new LanguageProvider().Save(new List<string> { "vi", "en" }, new Dictionary<string, byte[]> { { "vi", old } }, "vi", "tester", 404);

            var odd = Xml("odd");
            // An empty array for vi, several keys that would leave the Language folder or form an
            // empty name, and one odd but plain name.
            var files = new Dictionary<string, byte[]> { { "vi", new byte[0] }, { "../evil", odd }, { "..\\evil", odd }, { "..", odd }, { "", odd }, { "a#b", odd } };
            new LanguageProvider().Save(new List<string> { "vi" }, files, "vi", "tester", 404);

            // en was left out of the new list, so its row is removed.
            Assert.Equal(new[] { "vi" }, new LanguageProvider().GetLanguageByCompany(404));
            foreach (var dir in new[] { TestData.BaseDir, FtpDir })
            {
                // The empty upload did not overwrite the existing vi.xml.
                Assert.Equal(old, File.ReadAllBytes(dir + folder + "vi.xml"));
                // Tên lạ nhưng là tên file thường: lên FTP đúng tên đó
                Assert.Equal(odd, File.ReadAllBytes(dir + folder + "a#b.xml"));
                // ".." and the empty key produce no file.
                Assert.False(File.Exists(dir + folder + "...xml") || File.Exists(dir + folder + ".xml"));
                // Nothing was written beside the Language folder, so the "../evil" keys did not
                // escape it.
                Assert.Equal(new[] { "Language" }, Directory.GetFileSystemEntries(dir + "Upload/404").Select(Path.GetFileName));
            }
        }

        [Fact]
        public void Save_FileFailure_ThrowsProviderException_NothingSaved()
        {
            Reset(405);
            // A key holding a null character cannot become a file, so writing it fails and
            // surfaces as ProviderException.
            Assert.Throws<ProviderException>(() => new LanguageProvider().Save(new List<string> { "vi" }, new Dictionary<string, byte[]> { { "a\0b", Xml("x") } }, "vi", "tester", 405));
            // No language row is stored when a file fails.
            Assert.Empty(new LanguageProvider().GetLanguageByCompany(405));
        }
    }
}
