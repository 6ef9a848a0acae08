using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using ServerCommon;

namespace BrokerCore.Repository;

public class SsoAccountRepo
{
    private readonly SsoAccountDbContext m_db;

    public SsoAccountRepo(SsoAccountDbContext db)
    {
        m_db = db;
    }

    /// <summary>
    /// An unknown email is success with a null account; only a failed query is DbFindFail.
    /// </summary>
    public async Task<(Result, SsoAccountInfo?)> findOneByEmail(string email)
    {
        var result = new Result();
        try
        {
            var item = await m_db.SsoAccountInfos.AsNoTracking().FirstOrDefaultAsync(x => x.Email == email);

            return (result, item);
        }
        catch (Exception ex)
        {
            result.setFail(ServerErrorCode.DbFindFail, ex.Message);
        }

        return (result, null);
    }
}
