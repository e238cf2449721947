/*
 * Reads and writes rows of the aFunction table through the inherited SQLSupport helpers, with one
 * Function instance standing for one row. Name, Page and Description hold the row's values:
 * GetSingle fills them from the database, and Save writes them back. Save calls Exist first, then
 * chooses Update or Insert, so callers must set Name before any of these calls. The list queries
 * (getAll, getByPage, getDistinctPage) ignore the instance fields and return whole result sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using CALVARA.DataHelper.SQLHelper;

namespace CALVARA.Provider
{
    public class Function : SQLSupport
    {
        /// <summary>
        /// Accepts one or more word identifiers separated by commas, each optionally followed by
        /// asc or desc in any case; for example "Page desc, Name" matches, while "Name; drop" or
        /// "Name--" does not.
        /// </summary>
        private static readonly Regex SortColumnPattern = new Regex(@"^\s*\w+(\s+(asc|desc))?(\s*,\s*\w+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase);

        public string Name { get; set; }
        public string Page { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Captured once per instance from the current session, so it is empty when there is no
        /// HttpContext or no userName value; Insert and Update store it as the acting user.
        /// </summary>
        private string user = System.Web.HttpContext.Current?.Session["userName"]?.ToString() ?? "";
        public Function()
        {
            Name = String.Empty;
            Page = String.Empty;
            Description = String.Empty;
        }

        /// <summary>
        /// Because the sort text is concatenated into SQL rather than passed as a parameter,
        /// anything that is null, empty or fails the pattern falls back to sorting by Name.
        /// </summary>
        private static string SafeSortColumn(string sortColumn)
        {
            if (string.IsNullOrEmpty(sortColumn) || !SortColumnPattern.IsMatch(sortColumn)) return "Name";
            return sortColumn;
        }

        public DataTable getAll(string SortColumn="Name")
        {
            if (SortColumn == "") SortColumn = "Name";
            string sqlstr = "select * from aFunction order by " + SafeSortColumn(SortColumn);//並由小到大排列
            return base.ExecuteDataset(false, sqlstr).Tables[0];
        }

        public bool Delete(string name)
        {
            string sqlstr = "Delete from aFunction where Name=@Name";
            SqlParameter paraname = new SqlParameter("@Name", name);
            return base.ExecuteNonQuery(false, sqlstr, paraname) > 0;
        }

        /// <summary>
        /// Runs two queries: Exist, then the full select. When no row matches, Name is cleared, so
        /// callers can test Name == "" to detect a miss.
        /// </summary>
        public void GetSingle()
        {
            if (Exist())
            {
                string sqlstr = "select * from aFunction where Name=@Name";
                SqlParameter paraname = new SqlParameter("@Name", Name);
                DataTable dt = base.ExecuteDataset(false, sqlstr, paraname).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    Page = dt.Rows[0]["Page"].ToString();
                    Name = dt.Rows[0]["Name"].ToString();
                    Description = dt.Rows[0]["Description"].ToString();
                }
            }
            else Name = "";
        }

        /// <summary>
        /// Takes the first column of each row, which gives the distinct pages in ascending order.
        /// </summary>
        public List<string> getDistinctPage()
        {
            string sqlstr = "select distinct Page from aFunction order by Page";
            DataTable dt = base.ExecuteDataset(false, sqlstr).Tables[0];
            List<string> pages = new List<string>();
            foreach (DataRow r in dt.Rows)
            {
                pages.Add(r[0].ToString());
            }
            return pages;
        }

        public DataTable getByPage(string page, string SortColumn = "Name")
        {
            string sqlstr = "select * from aFunction where Page=@Page order by " + SafeSortColumn(SortColumn);//並由小到大排列
            SqlParameter para = new SqlParameter("@Page", page);
            return base.ExecuteDataset(false, sqlstr, para).Tables[0];
        }

        public bool Exist()
        {
            // An empty Name returns false without running a query, so Save on an unnamed instance
            // goes to Insert.
            if (Name == "") return false;
            string sqlstr = "select Name from aFunction where Name=@Name";
            SqlParameter paraname = new SqlParameter("@Name", Name);
            return (base.ExecuteScalar(false, sqlstr, paraname) != null);
        }

        public bool Save()
        {
            if (Exist())
            {
                return this.Update();
            }
            else
            {
                return this.Insert();
            }
        }


        public bool Insert()
        {
            // The values are positional, so they must follow the table's column order; the same
            // timestamp and user fill two pairs of columns, and Update later changes only
            // ModifyDate and ModifyByUser.
            string sqlstr = "insert into aFunction values (@Name, @Page, @Description, @Now, @Now, @User, @User)";
            SqlParameter para = new SqlParameter("@Page", Page);
            SqlParameter para1 = new SqlParameter("@Name", Name);
            SqlParameter para2 = new SqlParameter("@Description", Description);
            SqlParameter para3 = new SqlParameter("@User", user);
            SqlParameter para4 = new SqlParameter("@Now", DateTime.Now);
            return base.ExecuteNonQuery(false, sqlstr, para, para1, para2,para3,para4) > 0;
        }

        public bool Update()
        {
            // Returns true only when at least one row with this Name was changed.
            string sqlstr = "update aFunction set Page=@Page, Description=@Description, ModifyDate=@Now, ModifyByUser=@User where Name=@Name";
            SqlParameter para = new SqlParameter("@Page", Page);
            SqlParameter para1 = new SqlParameter("@Name", Name);
            SqlParameter para2 = new SqlParameter("@Description", Description);
            SqlParameter para3 = new SqlParameter("@User", user);
            SqlParameter para4 = new SqlParameter("@Now", DateTime.Now);
            return base.ExecuteNonQuery(false, sqlstr, para, para1, para2, para3, para4) > 0;
        }

    }
}
