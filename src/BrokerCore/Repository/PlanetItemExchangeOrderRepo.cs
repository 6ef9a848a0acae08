/*
 * Stores and reads planet item exchange orders through one injected Entity Framework Core context.
 * It adds and deletes orders, changes an order's status, and returns single orders or filtered,
 * sorted pages of orders. Each method except findPlanetItemExchangeOrders catches exceptions and
 * returns them as a Result holding an error code and the exception message. Page indexes are
 * 1-based throughout.
 */
using System.Collections;
using BrokerCore.DbEntity;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Repository;

public class PlanetItemExchangeOrderRepo
{
	/// <summary>
	/// Holds one page of items plus paging totals. For example, 45 rows with pageSize 20 give
	/// TotalPages = ceiling(2.25) = 3. A pageSize of zero or less gives 0 pages.
	/// </summary>
	public class PaginatedList<T> : List<T>
	{
		public int PageIndex { get; private set; }
		public int TotalPages { get; private set; }
		public int TotalCount { get; private set; }

		public PaginatedList(List<T> items, int count, int pageIndex, int pageSize)
		{
			PageIndex = pageIndex;
			TotalCount = count;
			TotalPages = pageSize > 0 ? (int)Math.Ceiling(count / (double)pageSize) : 0;
			AddRange(items);
		}

		/// <summary>
		/// Assumes page 1 is the first page. On page 3 of 3, HasPreviousPage is true and
		/// HasNextPage is false.
		/// </summary>
		public bool HasPreviousPage => PageIndex > 1;
		public bool HasNextPage => PageIndex < TotalPages;
	}

	private readonly MetaverseBrokerDbContext m_db_context;

	public PlanetItemExchangeOrderRepo(MetaverseBrokerDbContext dbContext)
	{
		m_db_context = dbContext;
	}

	/// <summary>
	/// 행성 아이템 교환 주문을 추가합니다.
	/// </summary>
	public async Task<Result> add(PlanetItemExchangeOrder order, CancellationToken cancellationToken = default)
	{
		Result result = new Result();

		try
		{
			m_db_context.PlanetItemExchangeOrders.Add(order);
			await m_db_context.SaveChangesAsync(cancellationToken);
		}
		catch (Exception e)
		{
			// A failure returns a fresh Result with DBSaveError, so the caller can tell a failed
			// add from a successful one.
			return new Result {ErrorCode = ServerErrorCode.DBSaveError, ResultString = e.Message};
		}

		return result;
	}

	/// <summary>
	/// 행성 아이템 교환 주문을 삭제합니다.
	/// </summary>
	public async Task<Result> delete(PlanetItemExchangeOrder order, CancellationToken cancellationToken = default)
	{
		Result result = new Result();

		try
		{
			m_db_context.PlanetItemExchangeOrders.Remove(order);
			await m_db_context.SaveChangesAsync(cancellationToken);
		}
		catch (Exception e)
		{
			// The error is written onto the same Result that a successful delete would return.
			ResultHelper.setFail(result, ServerErrorCode.DBDeleteError, e.Message);
		}

		return result;
	}

	public async Task<(Result, PlanetItemExchangeOrder?)> findAndUpdateStatus(string       orderId, ExchangeOrderStatus orderStatus,
	                                                                          CancellationToken cancellationToken = default)
	{
		var result = new Result();
		try
		{
			// The order is looked up by OrderId alone, so its status is changed whatever its
			// current status is.
			var order = await m_db_context.PlanetItemExchangeOrders.Where(x => x.OrderId == orderId)
			                             .FirstOrDefaultAsync(cancellationToken);

			// A missing order fails with OrderNotFound and a null order, and nothing is saved.
			if (order == null)
			{
				ResultHelper.setFail(result, ServerErrorCode.OrderNotFound, $"Order not found: {orderId}");
				return (result, null);
			}

			order.OrderStatus = orderStatus;
			// CompletedAt is stamped with the current UTC time on every status change, whatever
			// the new status is.
			order.CompletedAt = DateTime.UtcNow;
			m_db_context.PlanetItemExchangeOrders.Attach(order);
			// Only OrderStatus and CompletedAt are flagged as modified for the save.
			m_db_context.Entry(order).Property(x => x.OrderStatus).IsModified = true;
			m_db_context.Entry(order).Property(x => x.CompletedAt).IsModified = true;

			await m_db_context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
			return (new Result(), order);
		}
		catch (Exception e)
		{
			// Any exception, including one thrown during the lookup, is reported as DBSaveError.
			return (new Result {ErrorCode = ServerErrorCode.DBSaveError, ResultString = e.Message}, null);
		}
	}

	/// <summary>
	/// 주문을 조회관다.
	/// </summary>
	public async Task<(Result, PlanetItemExchangeOrder?)> findOne(string orderId, ExchangeOrderStatus orderStatus,
	                                                              CancellationToken cancellationToken = default)
	{
		try
		{
			// When no order matches both id and status, the Result is a success and the order is
			// null, so callers must check for null.
			var order = await m_db_context.PlanetItemExchangeOrders.Where(x => x.OrderId == orderId && x.OrderStatus == orderStatus)
			                              .FirstOrDefaultAsync(cancellationToken);
			return (new Result(), order);
		}
		catch (Exception e)
		{
			return (new Result {ErrorCode = ServerErrorCode.DBSaveError, ResultString = e.Message}, null);
		}
	}

	public async Task<(Result, IEnumerable<PlanetItemExchangeOrder>?, int)> findList(string                planetId, string metaId,
	                                                                                 string                seasonId,
	                                                                                 string                userGuid,
	                                                                                 ExchangeOrderStatus?  orderStatus = null,
	                                                                                 int                   pageIndex   = 1,
	                                                                                 int                   pageSize    = 20,
	                                                                                 string                sortOrder   = "asc",
	                                                                                 CancellationToken cancellationToken = default)
	{
		var result = new Result();

		try
		{
			var orders = m_db_context.PlanetItemExchangeOrders.AsQueryable();

			// A null or empty filter string adds no condition, so it matches every value.
			if (!string.IsNullOrEmpty(planetId))
				orders = orders.Where(x => x.PlanetId == planetId);

			if (!string.IsNullOrEmpty(metaId))
				orders = orders.Where(x => x.ExchangeMetaId == metaId);

			if (!string.IsNullOrEmpty(seasonId))
				orders = orders.Where(x => x.SeasonId == seasonId);

			if (!string.IsNullOrEmpty(userGuid))
				orders = orders.Where(x => x.UserGuid == userGuid);

			if (orderStatus != null)
				orders = orders.Where(x => x.OrderStatus == orderStatus);

			// Only "desc", in any letter case, sorts newest first. Any other value sorts oldest
			// first by CreatedAt.
			orders = sortOrder.ToLower() == "desc"
				         ? orders.OrderByDescending(o => o.CreatedAt)
				         : orders.OrderBy(o => o.CreatedAt);

			// Skips (pageIndex - 1) * pageSize rows. For example, pageIndex 3 with pageSize 20
			// skips 40 rows and returns rows 41 to 60.
			var orderedOrders
				= await orders.Skip((pageIndex      - 1) * pageSize)
				              .Take(pageSize)
				              .ToArrayAsync(cancellationToken);
			// The count uses the filtered query without paging, so it is the total number of
			// matching orders. It runs as a separate query after the page is read.
			int totalCount = await orders.CountAsync(cancellationToken);
			return (result, orderedOrders, totalCount);
		}
		catch (Exception e)
		{

			ResultHelper.setFail(result, ServerErrorCode.DBSaveError, e.Message);
			return (result, null, 0);
		}
	}

	/// <summary>
	/// Returns every order oldest first, read without change tracking. This method has no
	/// try/catch, so database exceptions reach the caller.
	/// </summary>
	public async Task<PaginatedList<PlanetItemExchangeOrder>> findPlanetItemExchangeOrders(int pageIndex, int pageSize)
	{
		var query = m_db_context.Set<PlanetItemExchangeOrder>().AsNoTracking();
		var     count = await query.CountAsync();
		var items = await query.OrderBy(o => o.CreatedAt).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToListAsync();
		return new PaginatedList<PlanetItemExchangeOrder>(items, count, pageIndex, pageSize);
	}
}
