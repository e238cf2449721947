// Ví dụ: dựng các provider thật từ App.config và chạy vài việc trên cơ sở dữ liệu (db/setup.sh tạo sẵn).
using System;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Provider;

const int companyId = 1;

var categories = new CategoryProvider();
categories.Save(new CategoryInfoDto { LanguageId = "vi", Title = "Tin tức", Description = "<b>Tin</b> mới", TypeId = "ART", Published = true, Orders = 1 }, "admin", companyId, true);
foreach (var c in categories.GetByParentAndTypeId(companyId, null, "ART", "vi", out var total))
    Console.WriteLine("Category {0}: {1} ({2}, {3} of {4})", c.ID, c.Title, c.TypeId, c.Published ? "published" : "hidden", total);

var banIPs = new BanIPProvider();
banIPs.Save(companyId, new BanIPDto { IP = "127.0.0.99", Note = "spam" });
foreach (var ip in banIPs.getAll())
    Console.WriteLine("Banned IP {0}: {1}", ip.IP, ip.Note);

foreach (var s in new StatisticProvider().ThongKe())
    Console.WriteLine("Visits on {0:yyyy-MM-dd}: {1}", s.ThoiGian, s.SoTruyCap);
