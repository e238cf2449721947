/*
 * Short data holder for a site configuration: an Id, an Icon, three string settings, a required
 * NgayTao and two nullable dates.
 */
using System;

namespace CALVARA.DataTransferObjects.Admin.Config
{
    public class WebConfigInfoDto
    {
        public int Id { get; set; }
        public string Icon { get; set; }
        public string GiaoDien { get; set; }
        public string CauHinhTheo { get; set; }
        public DateTime NgayTao { get; set; }
        public DateTime? NgayDangKy { get; set; }
        public DateTime? NgayHetHan { get; set; }
        public string LinkTrangChu { get; set; }
    }
}
