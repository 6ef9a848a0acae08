/*
 * Reads planet records from the broker database context and returns each lookup as a pair of a
 * Result and the data. Both queries catch any exception, mark the Result as DbFindFail with the
 * exception message, and return null data instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using ServerCommon;

namespace BrokerCore.Repository;

public class PlanetInfoRepo
{
    /// <summary>
    /// Supplied by the caller; this class never creates or disposes it.
    /// </summary>
    private readonly MetaverseBrokerDbContext m_db;

    public PlanetInfoRepo(MetaverseBrokerDbContext db)
    {
        m_db = db;
    }

    public async Task<(Result, PlanetInfo)> findOne(string id)
    {
        var result = new Result();
        try
        {
            // FirstAsync throws when no planet has this id, so a missing planet is reported as
            // DbFindFail with a null item rather than as success.
            var item = await m_db.PlanetInfos.FirstAsync(x => x.PlanetId == id);

            return (result, item);
        }
        catch (Exception ex)
        {
            result.setFail(ServerErrorCode.DbFindFail, ex.Message);
        }

        return (result, null);
    }

    public async Task<(Result, IEnumerable<PlanetInfo>)> findAll()
    {
        var result = new Result();
        try
        {
            // Loads every row into memory. An empty table yields an empty list with a successful
            // Result, not a failure.
            var item = await m_db.PlanetInfos.ToListAsync();

            return (result, item);
        }
        catch (Exception ex)
        {
            result.setFail(ServerErrorCode.DbFindFail, ex.Message);
        }

        return (result, null);
    }
}
