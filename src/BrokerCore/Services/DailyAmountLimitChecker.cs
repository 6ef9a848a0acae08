/*
 * Checks whether an exchange order still fits the day's amount caps before it proceeds: first the
 * total cap across all users for that exchange meta, then the per-user cap. Each counter row is
 * fetched, or created when missing, through its repository. The lookup uses the order's exchange
 * meta id, UTC date and season, and the per-user row also uses the user guid. Nothing here changes
 * DailyAmount: the method only reads and compares, then hands both rows back to the caller along
 * with the Result.
 */
using BrokerCore.Common;
using BrokerCore.DbEntity;
using BrokerCore.Repository;
using MetaAssets;
using ServerCommon;

namespace BrokerCore.Services
{
    /// <summary>
    /// 거래소 주문에 대해 일일 수량 제한 검증을 담당하는 헬퍼 클래스
    /// </summary>
    public class DailyAmountLimitChecker
    {
        private readonly PlanetItemExchangeOrderAmountTotalLimitRepo m_planet_item_exchange_order_amount_total_limit;
        private readonly PlanetItemExchangeOrderAmountUserLimitRepo m_planet_item_exchange_order_amount_user_limit;

        public DailyAmountLimitChecker(PlanetItemExchangeOrderAmountTotalLimitRepo planetItemExchangeOrderAmountTotalLimit,
                                       PlanetItemExchangeOrderAmountUserLimitRepo planetItemExchangeOrderAmountUserLimit)
        {
            m_planet_item_exchange_order_amount_total_limit = planetItemExchangeOrderAmountTotalLimit;
            m_planet_item_exchange_order_amount_user_limit = planetItemExchangeOrderAmountUserLimit;
        }

        /// <summary>
        /// 거래소 주문에 대한 일일 수량 제한 검증
        /// </summary>
        /// <param name="order">검증할 주문</param>
        /// <param name="exchangePolicy">골드 교환소 설정</param>
        /// <returns>일일 전체량과 유저일일량 limit</returns>
        public async Task<(Result, PlanetItemExchangeOrderAmountTotalLimit?, PlanetItemExchangeOrderAmountUserLimit?)> dailyLimitCheck(PlanetItemExchangeOrder order, 
            PlanetItemExchangePolicyMetaData exchangePolicy, CancellationToken cancellationToken = default)
        {
            Result result = new Result();
            PlanetItemExchangeOrderAmountTotalLimit? total_limit = null;
            PlanetItemExchangeOrderAmountUserLimit? user_limit = null;

            try
            {
                // The day bucket comes from the order's creation time converted to UTC, not from
                // the current time. For example, a CreatedAt of 08:00 at UTC+9 falls on the
                // previous UTC day.
                var exchange_date = DateOnly.FromDateTime(order.CreatedAt.ToUniversalTime()); // UTC 기준 날짜

                // 일일 전체 수량 체크
                var total_daily_limit = exchangePolicy.DailyTotalAmountLimit;
                (result, total_limit) = await m_planet_item_exchange_order_amount_total_limit.findByExchangeMetaAndDateOrCreate(
                    order.ExchangeMetaId, exchange_date, order.SeasonId, cancellationToken);
                Guard.Against.resultFail(result);
                Guard.Against.isNull(total_limit, ServerErrorCode.DbQueryFailure, "PlanetItemExchangeOrderAmountTotalLimit not found");
                // The comparison is strict. With DailyAmount 80, an order amount of 20 and a limit
                // of 100, 80+20 equals the limit and passes, while 81+20 fails with
                // DailyTotalAmountLimitExceeded.
                Guard.Against.isTrue(total_limit.DailyAmount + order.ExchangeMetaAmount > total_daily_limit,
                    ServerErrorCode.DailyTotalAmountLimitExceeded,
                    $"Daily total amount limit exceeded [{exchangePolicy.ID}] => current_total_daily_limit:{total_limit.DailyAmount} + order.ExchangeMetaAmount:{order.ExchangeMetaAmount} > total_daily_limit:{total_daily_limit}");

                // 일일 사용자 수량 체크
                var user_daily_limit = exchangePolicy.DailyUserAmountLimit;
                (result, user_limit) = await m_planet_item_exchange_order_amount_user_limit.findByExchangeMetaAndDateOrCreate(
                    order.ExchangeMetaId, order.UserGuid, exchange_date, order.SeasonId, cancellationToken);
                // The user cap is checked only after the total cap has passed, so an order over
                // both limits reports the total-limit code.
                Guard.Against.resultFail(result);
                Guard.Against.isNull(user_limit, ServerErrorCode.DbQueryFailure, "PlanetItemExchangeOrderAmountUserLimit not found");
                Guard.Against.isTrue(user_limit.DailyAmount + order.ExchangeMetaAmount > user_daily_limit,
                    ServerErrorCode.DailyUserAmountLimitExceeded,
                    $"Daily user amount limit exceeded [{exchangePolicy.ID}] => current_user_daily_limit:{user_limit.DailyAmount} + order.ExchangeMetaAmount:{order.ExchangeMetaAmount} > user_daily_limit:{user_daily_limit}");
            }
            catch (ApiException ex)
            {
                // The ApiException's ErrorCode is cast back to ServerErrorCode. On this path
                // total_limit may already be set while user_limit is still null, and both are
                // returned as they stand.
                ResultHelper.setFail(result, (ServerErrorCode)ex.ErrorCode, ex.Message);
                return (result, total_limit, user_limit);
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown by a repository call, becomes
                // UnhandledExceptionError carrying the exception message.
                ResultHelper.setFail(result, ServerErrorCode.UnhandledExceptionError, ex.Message);
                return (result, total_limit, user_limit);
            }

            // On success both rows are non-null, because both isNull guards passed.
            return (result, total_limit, user_limit);
        }
    }
}
