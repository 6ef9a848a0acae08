using BrokerCore.Common;
using ServerCommon;

namespace BrokerCore.DbEntity
{
    // DB Table : planet_item_exchange_order
    // Desc : 플래닛 아이템 교환 주문
    public class PlanetItemExchangeOrder
    {
        /// <summary>
        /// Primary key. It is init-only because it must not change after the order is created.
        /// </summary>
        public required string OrderId { get; init; }                               // 교환 주문 아이디

        public required ExchangeOrderStatus OrderStatus { get; set; }                   // 교환 주문 상태
        public required string ExchangeMetaId { get; set; }                         // 교환 메타 아이디
        /// <summary>
        /// Amounts here are ints and map to INT columns, so values must fit in 32 bits.
        /// </summary>
        public required int ExchangeMetaAmount { get; set; }                        // 교환 메타 수량
        public required string AccountId { get; init; }                             // SSO 아이디
        public required string UserGuid { get; set; }                               // 유저 아이디 (GUID)
        public required string Nickname { get; set; }                               // 유저 닉네임

        public required string PlanetId { get; set; }                               // 플래닛 아이디

        public required BribevikItemType BribevikItemType { get; set; }           // 아이템 타입
        public required string BribevikItemId { get; set; }                        // 아이템 아이디
        /// <summary>
        /// Stored in the bribevik_item_quantity column. The column name differs from the property
        /// name.
        /// </summary>
        public required int BribevikItemDeltaAmount { get; set; }                  // 아이템 갯수

        public required PlanetItemType PlanetItemType { get; set; }                 // 플래닛 아이템 타입
        public required string PlanetItemId { get; set; }                           // 플래닛 아이템 아이디
        /// <summary>
        /// Stored in the planet_item_quantity column.
        /// </summary>
        public required int PlanetItemDeltaAmount { get; set; }                     // 플래닛 아이템 갯수

        /// <summary>
        /// Defaults to empty rather than null because the column is required.
        /// </summary>
        public string SeasonId { get; set; } = string.Empty;                     // 시즌 아이디
        public DateTime CreatedAt { get; set; }                                     // 교환 주문 생성 시간
        /// <summary>
        /// Stays null until the order completes. The column is nullable.
        /// </summary>
        public DateTime? CompletedAt { get; set; } = null;                             // 교환 주문 완료 시간
    }

    // DB Table : planet_item_exchange_order_amount_total_limit
    // Desc : 플래닛 아이템 교환 주문 일자별 총량 제한
    public class PlanetItemExchangeOrderAmountTotalLimit
    {
        public required string ExchangeMetaId { get; set; }                         // 교환 메타 아이디
        public required DateOnly ExchangeDate { get; set; }                         // 교환 일자
        public required string SeasonId { get; set; }                               // 시즌 아이디
        public required int DailyAmount { get; set; }                               // 일일 제한 수량
        /// <summary>
        /// Both timestamps default to UTC at construction. UpdatedAt must be set by hand on later
        /// changes.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;                  // 레코드 생성 시간
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;                  // 레코드 수정 시간
    }

    // DB Table : planet_item_exchange_order_amount_user_limit
    // Desc : 플래닛 아이템 교환 주문 유저별 일자별 제한
    public class PlanetItemExchangeOrderAmountUserLimit
    {
        public required string ExchangeMetaId { get; set; }                         // 교환 메타 아이디
        public required DateOnly ExchangeDate { get; set; }                         // 교환 일자
        public required string SeasonId { get; set; }                               // 시즌 아이디
        public required string UserGuid { get; set; }                               // 유저 아이디 (GUID)
        public required int DailyAmount { get; set; }                               // 일일 제한 수량
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;                  // 레코드 생성 시간
        public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;                  // 레코드 수정 시간
    }

    // DB Table : sapphire_exchange_order
    // Desc : 사파이어 환전 주문
    public class SapphireExchangeOrder
    {
        public required string OrderId { get; init; }                               // 환전 주문 아이디
        /// <summary>
        /// Numeric here, while PlanetItemExchangeOrder keeps AccountId as a string.
        /// </summary>
        public required UInt64 AccountId { get; init; }                             // SSO 아이디
        public required ExchangeOrderStatus OrderStatus { get; set; }               // 환전 주문 상태
        public required string UserGuid { get; set; }                               // 유저 아이디 (GUID)
        public required string PlanetId { get; set; }                               // Planet 아이디

        /// <summary>
        /// The signed 64-bit deltas record how much sapphire was taken and how much planet money
        /// was given.
        /// </summary>
        public Int64 SapphireReducedDelta { get; set; } 
        public Int64 PlanetMoneyIncDelta { get; set; } 
        public DateTime CreatedAt { get; set; }                                     // 교환 주문 생성 시간
        public DateTime? CompletedAt { get; set; }                                  // 환전 주문 완료 시간
    }
}
