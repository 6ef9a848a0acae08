/*
 * Stores and reads sapphire exchange orders through an Entity Framework Core context that the
 * constructor receives and every method shares. Writes go through add, delete and findAndComplete,
 * each of which marks its change on the context and saves at once. Reads come from findList,
 * findList_old and getSapphireExchangeOrders, which filter, sort by CreatedAt and cut out one
 * page. Every method except the last catches exceptions and returns them as a failed Result, so
 * callers check the Result before using any returned order or list.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using ServerCommon;
using System.Linq;
using System.Linq.Expressions;

namespace BrokerCore.Repository;

public class SapphireExchangeOrderRepo
{
    /// <summary>
    /// A list holding one page of items plus the totals needed to move between pages; pageIndex
    /// counts from 1, as HasPreviousPage shows.
    /// </summary>
    public class PaginatedList<T> : List<T>
    {
        public int PageIndex { get; private set; }
        public int TotalPages { get; private set; }
        public int TotalCount { get;private set; }

        public PaginatedList(List<T> items, int count, int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            TotalCount = count;
            // Rounds up so a partial last page counts: 45 items at pageSize 20 give 3 pages. A
            // pageSize of zero or less gives 0 pages instead of dividing by zero.
            TotalPages = pageSize > 0 ? (int)Math.Ceiling(count / (double)pageSize) : 0;
            AddRange(items);
        }

        public bool HasPreviousPage => PageIndex > 1;

        /// <summary>
        /// With 3 total pages, page 2 has a next page and page 3 does not.
        /// </summary>
        public bool HasNextPage => PageIndex <TotalPages;
    }

    private readonly MetaverseBrokerDbContext m_db_context;

    public SapphireExchangeOrderRepo(MetaverseBrokerDbContext dbContext)
    {
        m_db_context = dbContext;
    }

    /// <summary>
    /// Inserts the order and saves immediately; a save error becomes SapphireExchangeOrderFail
    /// carrying the exception message.
    /// </summary>
    public async Task<Result> add(SapphireExchangeOrder order, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.SapphireExchangeOrders.Add(order);
            await m_db_context.SaveChangesAsync(cancellationToken);
            return result;
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SapphireExchangeOrderFail,e.Message);
        }

        return result;
    }

    /// <summary>
    /// Marks the order for deletion and saves at once; errors come back in the Result as
    /// SapphireExchangeOrderFail instead of being thrown.
    /// </summary>
    public async Task<Result> delete(SapphireExchangeOrder order, CancellationToken cancellationToken = default)
    {
        var result = new Result();
        try
        {
            m_db_context.SapphireExchangeOrders.Remove(order);
            await m_db_context.SaveChangesAsync(cancellationToken);
        }
        catch (Exception e)
        {
            result.setFail(ServerErrorCode.SapphireExchangeOrderFail, e.Message);
        }
        return result;
    }

    /// <summary>
    /// Moves a Pending order to Completed. An order in any other status is returned unchanged, with
    /// a failed Result carrying the Unknown code.
    /// </summary>
    public async Task<(Result, SapphireExchangeOrder)> findAndComplete(string orderId, CancellationToken cancellationToken = default)
    {
        var result = new Result();

        try
         {
            var order = await m_db_context.SapphireExchangeOrders.Where(x => x.OrderId == orderId).FirstOrDefaultAsync(cancellationToken);
            Guard.Against.isNull(order, ServerErrorCode.InvalidParameter, "Invalid orderId");
            if (order.OrderStatus != ExchangeOrderStatus.Pending)
            {
                result.setFail(ServerErrorCode.Unknown, $"Fail To Complete OrderStatus Not Pending: orderId {orderId}, order_status {order.OrderStatus}");
                return (result, order);
            }
            
            // CompletedAt takes local time from DateTime.Now. Only these two properties are
            // flagged as modified, so the save writes just them.
            order.OrderStatus = ExchangeOrderStatus.Completed;
            order.CompletedAt = DateTime.Now;
            m_db_context.SapphireExchangeOrders.Attach(order);
            m_db_context.Entry(order).Property(x => x.OrderStatus).IsModified = true;
            m_db_context.Entry(order).Property(x => x.CompletedAt).IsModified = true;
            await m_db_context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            return (new Result(), order);
        }
         catch (Exception e)
         {
             // Any exception, including the guard on an unknown orderId, ends here. The caller
             // gets a null order and a failed Result with the exception message.
             return (new Result { ErrorCode = ServerErrorCode.SapphireExchangeOrderFail, ResultString = e.Message }, null);
         }
    }

    /// <summary>
    /// Each non-empty id and a given status add one filter, so passing none of them lists all
    /// orders. Any sortOrder other than "desc", in any letter case, sorts by CreatedAt ascending.
    /// </summary>
    public async Task<(Result, IEnumerable<SapphireExchangeOrder> )> findList(
        string planetId, string userGuid,
        ExchangeOrderStatus? orderStatus = null, int pageIndex = 1, int pageSize = 20,string sortOrder="asc",
        CancellationToken cancellationToken = default)
    {
        try
        {
            var query = m_db_context.SapphireExchangeOrders.AsQueryable();
            var  result = new Result();
            if (!string.IsNullOrEmpty(planetId))
            {
                query = query.Where(x => x.PlanetId == planetId);
            }

            if (!string.IsNullOrEmpty(userGuid))
            {
                query = query.Where(x => x.UserGuid == userGuid);
            }
            

            if (orderStatus.HasValue)
            {
                // The filter is applied only when a status is given.
                query = query.Where(x => x.OrderStatus == orderStatus);
            }
            

            // 默认按 CreatedAt 排序
             query = sortOrder.ToLower() == "desc"
                ? query.OrderByDescending(o => o.CreatedAt)
                : query.OrderBy(o => o.CreatedAt);
            // Paging counts from 1: pageIndex 3 with pageSize 20 skips 40 rows and takes up to 20.
            var orders = await query
                .Skip((pageIndex - 1) * pageSize)
                .Take(pageSize)
                .ToArrayAsync(cancellationToken);
            return (result, orders);
        }
        catch (Exception e)
        {
            var result = new Result();
            result.setFail(ServerErrorCode.UpdateItemFail,e.Message);
            return (result, null);
        }
    }
    
    /// <summary>
    /// Sorts newest first. The status filter applies only when planetId, userGuid and orderStatus
    /// are all given; otherwise status is ignored and both ids are matched exactly as passed.
    /// </summary>
    public async Task<(Result, IEnumerable<SapphireExchangeOrder> )> findList_old(
        string planetId, string userGuid,
        ExchangeOrderStatus? orderStatus = null, int pageIndex = 1, int pageSize = 20,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var result = new Result();
            if (string.IsNullOrEmpty(planetId) == false && string.IsNullOrEmpty(userGuid) == false && orderStatus!=null)
            {
                var orders = await m_db_context.SapphireExchangeOrders
                    .OrderByDescending(o => o.CreatedAt)
                    .Where(x => x.PlanetId == planetId
                                && x.UserGuid == userGuid
                                && x.OrderStatus == orderStatus)
                    .Skip((pageIndex - 1) * pageSize).Take(pageSize)
                    .ToArrayAsync(cancellationToken: cancellationToken);
                return (result, orders);
            }
            else
            {
                var orders = await m_db_context.SapphireExchangeOrders
                    .OrderByDescending(o => o.CreatedAt)
                    .Where(x => x.PlanetId == planetId
                                && x.UserGuid == userGuid)
                    .Skip((pageIndex - 1) * pageSize).Take(pageSize)
                    .ToArrayAsync(cancellationToken: cancellationToken);
                return (result, orders);
            }
        }
        catch (Exception e)
        {
            var result = new Result();
            result.setFail(ServerErrorCode.UpdateItemFail,e.Message);
            return (result, null);
        }
    }

    /// <summary>
    /// Counts every order, then returns one page sorted by CreatedAt ascending, without change
    /// tracking. It has no try block, so exceptions reach the caller.
    /// </summary>
    public async Task<PaginatedList<SapphireExchangeOrder>> getSapphireExchangeOrders(int pageIndex,int pageSize)
    {
        var query = m_db_context.Set<SapphireExchangeOrder>().AsNoTracking();
        var count = await query.CountAsync();
        var items = await query.OrderBy(o=>o.CreatedAt).Skip((pageIndex-1)*pageSize).Take(pageSize).ToListAsync();
        return new PaginatedList<SapphireExchangeOrder>(items, count,pageIndex,pageSize);
    }
}
