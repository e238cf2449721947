/*
 * Manages banned IP addresses, keyed by the address string, through a data-access object built
 * from the base provider's database factory. Reads map entities to BanIPDto; writes stage changes
 * and then commit them through the base SaveChanges with the company id, rethrowing any failure as
 * a ProviderException that carries only the message.
 */
using CALVARA.DataAccessLayer;
using CALVARA.DataAccessLayer.Data;
using CALVARA.DataHelper.LinqHelper.Infrastructure;
using CALVARA.DataTransferObjects.Admin;
using CALVARA.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVARA.Provider
{
    public class BanIPProvider : ProviderBase
    {
        private readonly BanIPDAL _banIPDAL;
        public BanIPProvider(string connectionString = "")
            : base(connectionString)
        {
            _banIPDAL = new BanIPDAL(DatabaseFactory);
        }

        public IList<BanIPDto> getAll()
        {
            return _banIPDAL.GetAll().Select(ip => new BanIPDto
            {
                IP = ip.IP,
                Note = ip.Note
            }).ToList();
        }

        public BanIPDto getIP(string IP)
        {
            var banip = _banIPDAL.GetById(IP);
            // A missing address yields a DTO with empty IP and Note rather than null.
            return new BanIPDto()
            {
                IP = banip == null ? "" : banip.IP,
                Note = banip == null ? "" : banip.Note
            };
        }

        public void deleteIP(string id, int companyId)
        {
            try
            {
                _banIPDAL.Delete(o => o.IP == id);
                SaveChanges(companyId, true, true);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

        public void Save(int companyId, BanIPDto banIPDto)
        {
            try
            {
                // Upsert keyed on IP: a new entity is added and an existing one is marked updated.
                // The fields are assigned after either branch, so both paths get the same Note and
                // CompanyId before the commit.
                var banIP = _banIPDAL.GetById(banIPDto.IP);
                if (banIP == null)
                {
                    banIP = new BanIP { IP = banIPDto.IP };
                    _banIPDAL.Add(banIP);
                }
                else
                {
                    _banIPDAL.Update(banIP);
                }
                banIP.IP = banIPDto.IP;
                banIP.Note = banIPDto.Note;
                banIP.CompanyId = companyId;
                SaveChanges(companyId, true, true);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message);
            }
        }

    }
}
