using log4net;
using System;

namespace CALVARA.Provider
{
    public class Permission
    {
        /// <summary>
        /// UserName đang đăng nhập
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Mã phân quyền người dùng
        /// </summary>
        public string Permissions { get; set; }

        /// <summary>
        /// Khởi tạo đối tượng phân quyền từ giá trị UserName và UserPermission trên Session
        /// </summary>
        public Permission()
        {
            // Both session keys must already be set, or ToString throws. SetPermission sets them.
            User = System.Web.HttpContext.Current.Session["userName"].ToString();
            Permissions = System.Web.HttpContext.Current.Session["userPermission"].ToString();
        }

        /// <summary>
        /// Khởi tạo đối tượng phân quyền với UserName và UserPermission
        /// </summary>
        /// <param name="userName">Tên đăng nhập</param>
        /// <param name="userPermission">Phân quyền</param>
        public Permission(string userName, string userPermission)
        {
            User = userName;
            Permissions = userPermission;
        }

        /// <summary>
        /// Kiểm tra phân quyền với mã chức năng đưa vào
        /// </summary>
        /// <param name="func">Mã chức năng</param>
        /// <returns>True/False</returns>
        public bool CheckPermission(string func)
        {
            // Mảng quyền
            string[] arrayPermissions = Permissions.Split(',');

            // Matches only exact, case-sensitive codes. Entries are not trimmed, so "a, b" holds "
            // b" and does not match "b".
            foreach (var permission in arrayPermissions)
            {
                if (permission == func) return true;
            }
            return false;
        }

        /// <summary>
        /// Đặt phân quyền vào Session
        /// </summary>
        /// <param name="userName">Tên đăng nhập</param>
        /// <param name="userPermission">Phân quyền</param>
        public void SetPermission(string userName, string userPermission)
        {
            // Writes only to the session. This instance's User and Permissions keep their old
            // values.
            System.Web.HttpContext.Current.Session["userName"] = userName;
            System.Web.HttpContext.Current.Session["userPermission"] = userPermission;
        }
    }
}
