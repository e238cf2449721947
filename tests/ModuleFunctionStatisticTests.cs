/*
 * Exercises ModuleProvider, the Function class and StatisticProvider on a shared test database.
 * Module and parameter tests create their own names with a "T7" prefix and delete them at the end,
 * and Names filters table results to that prefix, because other rows may already exist. Function
 * tests go through DataTables returned by its query methods and check upsert, sorting and lookups.
 * Statistic tests read TB_ThongKe rows directly through Rows to confirm how each visit updates
 * today's row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;
using Xunit;

namespace CALVARA.Provider.Tests
{
    public class ModuleFunctionStatisticTests
    {
        /// <summary>
        /// Optionally applies a change through the DAL and commits it, then returns every row
        /// ordered by Id, so the last element is the newest row.
        /// </summary>
        private static List<TB_ThongKe> Rows(Action<TB_ThongKeDAL> change = null)
        {
            using (var factory = TestData.Db())
            {
                var dal = new TB_ThongKeDAL(factory);
                if (change != null) { change(dal); factory.Get().SaveChanges(); }
                return dal.GetAll().OrderBy(t => t.Id).ToList();
            }
        }

        /// <summary>
        /// Creates the module, then one int parameter per name with default "0".
        /// </summary>
        private static void SaveParams(string module, params string[] names)
        {
            new ModuleProvider().Save(new ModuleInfoDto { ModuleName = module, Summary = "s" }, "u");
            foreach (var name in names)
                new ModuleProvider().Save(new ModuleParamDto { ModuleName = module, ParamName = name, Summary = "s", DefaultValue = "0", Type = "int" }, "u");
        }

        [Fact]
        public void Modules_SavedListedWithParamCountsAndDeleted()
        {
            SaveParams("T7Mod", "Size", "Color");
            // Saving a module with an existing name updates its summary instead of adding a second
            // row.
            new ModuleProvider().Save(new ModuleInfoDto { ModuleName = "T7Mod", Summary = "menu" }, "u");

            Assert.Contains("T7Mod", new ModuleProvider().GetModuleNames());
            // CountParam counts the module's two parameters.
            Assert.Contains(new ModuleProvider().GetModule(), m => m.ModuleName == "T7Mod" && m.Summary == "menu" && m.CountParam == 2);
            var single = new ModuleProvider().GetModuleById("T7Mod");
            Assert.Equal(("menu", 2), (single.Summary, single.CountParam));

            // An absent name in the list is ignored, and deleting a module also removes its
            // parameters.
            new ModuleProvider().DeleteModule(new List<string> { "T7Mod", "T7Absent" });
            Assert.Null(new ModuleProvider().GetModuleById("T7Mod"));
            Assert.Empty(new ModuleProvider().GetModuleParam("T7Mod", out _));
        }

        [Fact]
        public void ModuleParams_SavedPagedAndDeleted()
        {
            SaveParams("T7ModP", "A", "B", "C");
            // Re-saving parameter B updates summary, default and type in place.
            new ModuleProvider().Save(new ModuleParamDto { ModuleName = "T7ModP", ParamName = "B", Summary = "bee", DefaultValue = "9", Type = "text" }, "u");

            var b = new ModuleProvider().GetModuleParamById("B", "T7ModP");
            Assert.Equal(("bee", "9", "text"), (b.Summary, b.DefaultValue, b.Type));
            // Skip 1, take 1 returns one row; total is the full count of 3.
            var page = new ModuleProvider().GetModuleParam("T7ModP", out int total, 1, 1);
            Assert.Equal(3, total);
            Assert.Single(page);

            new ModuleProvider().DeleteModuleParam(new[] { "A" }, "T7ModP");
            Assert.Null(new ModuleProvider().GetModuleParamById("A", "T7ModP"));
            new ModuleProvider().DeleteModule(new List<string> { "T7ModP" });
        }

        [Fact]
        public void ModuleParams_OtherModuleUntouched_PagesCoverAll_UnknownModuleRefused()
        {
            SaveParams("T7ModW", "P1");
            SaveParams("T7ModX", "P1", "P2", "P3", "P4", "P5");

            // Pages at skip 0, 2 and 4 with size 2; sorting the union and comparing to exactly
            // five names shows no row is repeated or missed.
            var pages = Enumerable.Range(0, 3).SelectMany(i => new ModuleProvider().GetModuleParam("T7ModX", out _, i * 2, 2)).Select(p => p.ParamName).ToList();
            Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5" }, pages.OrderBy(p => p));
            // With no paging arguments every parameter is returned.
            Assert.Equal(5, new ModuleProvider().GetModuleParam("T7ModX", out _).Count);

            new ModuleProvider().DeleteModuleParam(new[] { "P1" }, "T7ModX");
            // Deleting P1 of T7ModX leaves T7ModW's P1 alone.
            Assert.NotNull(new ModuleProvider().GetModuleParamById("P1", "T7ModW"));
            Assert.Null(new ModuleProvider().GetModuleParamById("P1", "T7ModX"));

            // A parameter for a module that does not exist is refused.
            Assert.Throws<ProviderException>(() => new ModuleProvider().Save(new ModuleParamDto { ModuleName = "T7NoModule", ParamName = "P" }, "u"));
            new ModuleProvider().DeleteModule(new List<string> { "T7ModX", "T7ModW" });
        }

        [Fact]
        public void Function_InsertedUpdatedReadSortedAndDeleted()
        {
            // Save returns true when it inserts a new function.
            Assert.True(new Function { Name = "T7FnB", Page = "T7Page", Description = "z" }.Save());
            new Function { Name = "T7FnA", Page = "T7Page", Description = "y" }.Save();
            // Save takes ModifyByUser from the session's "userName", so a context with a session
            // is set up before the update.
            System.Web.HttpContext.Current = new System.Web.HttpContext();
            System.Web.HttpContext.Current.Session["userName"] = "admin7";
            // Saving an existing name updates that row and stamps the session user.
            Assert.True(new Function { Name = "T7FnA", Page = "T7Page", Description = "changed" }.Save());
            Assert.Equal("admin7", new Function().getByPage("T7Page").Rows[0]["ModifyByUser"]);

            var f = new Function { Name = "T7FnA" };
            f.GetSingle();
            Assert.Equal(("T7FnA", "T7Page", "changed"), (f.Name, f.Page, f.Description));
            // Without a sort argument rows come back by Name.
            Assert.Equal(new[] { "T7FnA", "T7FnB" }, Names(new Function().getByPage("T7Page")));
            // A sort expression such as "Description desc" is applied, reversing the order here.
            Assert.Equal(new[] { "T7FnB", "T7FnA" }, Names(new Function().getByPage("T7Page", "Description desc")));
            Assert.Contains("T7Page", new Function().getDistinctPage());
            Assert.Contains("T7FnB", Names(new Function().getAll()));

            // Delete returns true for each removed function; Exist then reports false.
            Assert.True(new Function().Delete("T7FnA") && new Function().Delete("T7FnB"));
            Assert.False(new Function { Name = "T7FnB" }.Exist());
        }

        [Fact]
        public void Function_UnsafeSortFallsBackToName_EmptyOrMissingNameIsAbsent()
        {
            new Function { Name = "T7FnY", Page = "T7Unsafe", Description = "a" }.Save();
            new Function { Name = "T7FnX", Page = "T7Unsafe", Description = "b" }.Save();

            // A sort string containing ";" is not used; the rows fall back to Name order.
            Assert.Equal(new[] { "T7FnX", "T7FnY" }, Names(new Function().getByPage("T7Unsafe", "Description; delete from aFunction")));
            Assert.Equal(new[] { "T7FnX", "T7FnY" }, Names(new Function().getAll("Name; delete from aFunction")));

            // An empty name never counts as existing.
            Assert.False(new Function { Name = "" }.Exist());
            var missing = new Function { Name = "T7FnNone" };
            missing.GetSingle();
            // GetSingle on a missing name clears Name to an empty string.
            Assert.Equal("", missing.Name);

            new Function().Delete("T7FnX");
            new Function().Delete("T7FnY");
        }

        private static string[] Names(DataTable table)
        {
            // Keeps only this file's "T7" rows, so rows left by others do not affect the
            // comparisons.
            return table.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).Where(n => n.StartsWith("T7")).ToArray();
        }

        [Fact]
        public void Statistic_VisitCountedOnTodaysRowAndTableReturned()
        {
            // Each ThongKe call records a visit and returns the counts with today's row first.
            var before = new StatisticProvider().ThongKe()[0];
            var today = new StatisticProvider().ThongKe()[0];
            var row = Rows().Last();

            Assert.Equal(before.SoTruyCap + 1, today.SoTruyCap);
            // The newest row by Id carries today's date and the count just returned.
            Assert.Equal((today.SoTruyCap, DateTime.Now.Date), (row.SoTruyCap, row.ThoiGian.Date));
            // TableThongKe returns the same row as a DataTable.
            Assert.Contains(new StatisticProvider().TableThongKe().Rows.Cast<DataRow>(), r => (int)r["SoTruyCap"] == row.SoTruyCap && (DateTime)r["ThoiGian"] == row.ThoiGian);
        }

        [Fact]
        public void Statistic_EarlierDayRowIsNotExtendedButReportedAsYesterday()
        {
            // A row dated yesterday with 41 visits, added so it becomes the newest row.
            var yesterday = new TB_ThongKe { SoTruyCap = 41, ThoiGian = DateTime.Now.AddDays(-1) };
            Rows(dal => dal.Add(yesterday));

            // Because the newest row is not dated today, the visit opens a new row at 1 instead of
            // adding to it.
            var first = new StatisticProvider().ThongKe();
            var second = new StatisticProvider().ThongKe();
            var rows = Rows();

            Assert.Equal(41, rows.Single(r => r.Id == yesterday.Id).SoTruyCap);
            // The result lists today's count first and the earlier row second: 1 then 41, and
            // after the second visit 2 then 41.
            Assert.Equal(new[] { 1, 41 }, first.Select(s => s.SoTruyCap));
            Assert.Equal(new[] { 2, 41 }, second.Select(s => s.SoTruyCap));
            Assert.Equal((2, DateTime.Now.Date), (rows.Last().SoTruyCap, rows.Last().ThoiGian.Date));
            // Today's row was created after the inserted one.
            Assert.True(rows.Last().Id > yesterday.Id);

            // Removes the inserted row and every row created after it.
            Rows(dal => dal.Delete(r => r.Id >= yesterday.Id));
        }
    }
}
