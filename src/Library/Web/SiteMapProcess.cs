/*
 * Builds a sitemap file for one company. It opens a context from the CALVARAConnectionString
 * connection string, takes that company's SEO rows and sorts their SEOURL values. It then writes a
 * urlset holding one url/loc for the site root and one for each link, prefixed by the site
 * address.
 */
using System.Configuration;
using System.Linq;
using System.Xml.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;

namespace CALVARA.Library.Web
{
    /// <summary>
    /// Tạo sitemap.xml từ các link SEO của công ty, đặt dưới tên miền công khai
    /// </summary>
    public class SiteMapProcess
    {
        private static readonly XNamespace Ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
        private readonly string _siteUrl;
        private readonly string _filePath;
        private readonly int _companyId;

        public SiteMapProcess(string siteUrl, string filePath, int companyId)
        {
            // Trailing slashes are trimmed so that adding "/" or an SEOURL that starts with a
            // slash never doubles the slash.
            _siteUrl = siteUrl.TrimEnd('/');
            _filePath = filePath;
            _companyId = companyId;
        }

        public void CreateSiteMap()
        {
            using (var factory = new DatabaseFactory<VITselneriaITEntities>(ConfigurationManager.ConnectionStrings["CALVARAConnectionString"].ConnectionString))
            {
                // Only the SEOURL strings are kept, sorted so the file lists links in a stable
                // order.
                var links = new SEODAL(factory).GetAll().Where(e => e.CompanyId == _companyId).OrderBy(e => e.SEOURL).Select(e => e.SEOURL).ToList();
                new XDocument(new XElement(Ns + "urlset",
                    new XElement(Ns + "url", new XElement(Ns + "loc", _siteUrl + "/")),
                    links.Select(link => new XElement(Ns + "url", new XElement(Ns + "loc", _siteUrl + link))))).Save(_filePath);
            }
        }
    }
}
