/*
 * Stores a row with an Id, a SoTruyCap count and a ThoiGian timestamp.
 */
using System;

namespace CALVARA.Entity
{
    public partial class TB_ThongKe
    {
        public int Id { get; set; }
        public int SoTruyCap { get; set; }
        public DateTime ThoiGian { get; set; }
    }
}
