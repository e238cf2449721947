/*
 * Checks BanIPProvider storage and Permission's round trip through HttpContext against the test
 * database. Parallel runs are disabled for the whole assembly because tests share database rows
 * and the static HttpContext.Current.
 */
using System.Linq;
using System.Web;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Provider;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALVARA.Provider.Tests
{
    public class BanIPPermissionTests
    {
        [Fact]
        public void BannedIP_SavedListedOverwrittenAndDeleted()
        {
            new BanIPProvider().Save(7, new BanIPDto { IP = "127.0.0.10", Note = "spam" });
            Assert.Contains(new BanIPProvider().getAll(), ip => ip.IP == "127.0.0.10" && ip.Note == "spam");

            // A second Save of the same IP under another company overwrites the note instead of
            // adding a row.
            new BanIPProvider().Save(8, new BanIPDto { IP = "127.0.0.10", Note = "flood" });
            Assert.Equal("flood", new BanIPProvider().getIP("127.0.0.10").Note);

            new BanIPProvider().deleteIP("127.0.0.10", 8);
            Assert.DoesNotContain(new BanIPProvider().getAll(), ip => ip.IP == "127.0.0.10");
        }

        [Fact]
        public void MissingIP_GivesEmptyStrings()
        {
            // An unknown IP yields a DTO holding empty strings, not null.
            var dto = new BanIPProvider().getIP("127.0.0.11");
            Assert.Equal("", dto.IP);
            Assert.Equal("", dto.Note);
        }

        [Fact]
        public void Permission_SessionRoundTripAndExactCodes()
        {
            // A fresh context is set first so that the new Permission() below reads back what
            // SetPermission stored.
            HttpContext.Current = new HttpContext();
            new Permission("x", "").SetPermission("admin", "CAT_EDIT,ITEM_VIEW");

            var permission = new Permission();
            Assert.Equal("admin", permission.User);
            Assert.True(permission.CheckPermission("ITEM_VIEW"));
            // Codes match whole and case-sensitively, and a list split on commas keeps the space
            // in " b".
            Assert.False(permission.CheckPermission("ITEM"));
            Assert.False(permission.CheckPermission("cat_edit"));
            Assert.False(new Permission("u", "a, b").CheckPermission("b"));
        }
    }
}
