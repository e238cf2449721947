/*
 * Counts visits per day and reads statistics for an admin view. ThongKe either raises the count on
 * the newest row or adds a new row for today, saves through the base SaveChanges, and returns
 * today's row plus yesterday's row if one exists. TableThongKe returns the first result table of a
 * stored procedure. Both wrap any failure in a ProviderException that carries only the original
 * message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CALVARA.DataAccessLayer;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.DataHelper.SQLHelper;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;

namespace CALVARA.Provider
{
    public class StatisticProvider : ProviderBase
    {
        private readonly ITB_ThongKeDAL _statisticDAL;
        private readonly SQLSupport SqlSupport = new SQLSupport();

        public StatisticProvider(string connectionString = "") : base(connectionString)
        {
            _statisticDAL = new TB_ThongKeDAL(DatabaseFactory);
        }

        public DataTable TableThongKe()
        {
            try
            {
                return SqlSupport.ExecuteDataset(false, CommandType.StoredProcedure, "spThongKe_Edit").Tables[0];
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        public IList<StatisticDto> ThongKe()
        {
            try
            {
                var query = _statisticDAL.GetAll();
                int count = query.Count();
                TB_ThongKe last = null, yesterday = null;
                if (count == 0)
                {
                    _statisticDAL.Add(last = new TB_ThongKe() { SoTruyCap = 1, ThoiGian = DateTime.Now });
                }
                else
                {
                    // Only the row with the highest Id is compared with today's date, so that
                    // newest row decides whether to add to its count or start a new day.
                    last = query.OrderBy(tk => tk.Id).LastOrDefault();
                    if (last.ThoiGian.Date == DateTime.Now.Date)
                    {
                        last.SoTruyCap += 1;
                        last.ThoiGian = DateTime.Now;
                    }
                    else
                    {
                        // Example: the newest row is from yesterday with 5 visits, so a row with 1
                        // visit is added; the lookup below then finds the 5-visit row and two DTOs
                        // are returned.
                        _statisticDAL.Add(last = new TB_ThongKe() { SoTruyCap = 1, ThoiGian = DateTime.Now });
                    }
                    yesterday = query.FirstOrDefault(tk => tk.ThoiGian.Date == DateTime.Now.Date.AddDays(-1));
                }
                // Saves the raised count or the added row before the results are mapped.
                SaveChanges();
                // Hôm nay và hôm qua (nếu có)
                return new[] { last, yesterday }.Where(tk => tk != null).Select(tk => new StatisticDto { ThoiGian = tk.ThoiGian, SoTruyCap = tk.SoTruyCap }).ToList();
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }
    }
}
