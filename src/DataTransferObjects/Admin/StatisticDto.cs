/*
 * Pairs a ThoiGian timestamp with a SoTruyCap count, the TB_ThongKe columns without the Id.
 */
using System;

namespace CALVARA.DataTransferObjects.Admin
{
    public class StatisticDto
    {
        public DateTime ThoiGian { get; set; }
        public int SoTruyCap { get; set; }
    }
}
