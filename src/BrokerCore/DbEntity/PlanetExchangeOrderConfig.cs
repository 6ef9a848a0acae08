/*
 * Maps PlanetItemExchangeOrder onto the planet_item_exchange_order table through the EF Core
 * fluent API. Configure sets the table name, single-column indexes on the usual filter columns,
 * OrderId as primary key, and each property's column name, position, length, type and comment. It
 * also adds a foreign key to PlanetInfo that restricts deletes. Enum properties are persisted as
 * their member names rather than numbers. None of this takes effect unless the DbContext applies
 * this configuration while building its model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace BrokerCore.DbEntity
{
    public class PlanetExchangeOrderConfig : IEntityTypeConfiguration<PlanetItemExchangeOrder>
    {
        /// <summary>
        /// String and enum columns are capped at 50 characters, and every column except
        /// completed_at is NOT NULL.
        /// </summary>
        public void Configure(EntityTypeBuilder<PlanetItemExchangeOrder> builder)
        {
            builder.ToTable("planet_item_exchange_order");

            // These are six separate non-unique indexes, so a query that filters on two of these
            // columns at once has no composite index to use.
            builder.HasIndex(o => o.CreatedAt);
            builder.HasIndex(o => o.OrderStatus);
            builder.HasIndex(o => o.PlanetId);
            builder.HasIndex(o => o.SeasonId);
            builder.HasIndex(o => o.AccountId);
            builder.HasIndex(o => o.UserGuid);

            // OrderId is the primary key, so a second insert with an existing id fails. The entity
            // only lets OrderId be set when the object is created.
            builder.HasKey(o => o.OrderId);
            builder.Property(o => o.OrderId)
                .HasColumnOrder(1)
                .HasColumnName("order_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("교환 주문 아이디 (GUID)");
            // HasConversion<string> stores the ExchangeOrderStatus member name as text. Renaming a
            // member breaks reading rows saved under the old name.
            builder.Property(o => o.OrderStatus)
                .HasColumnOrder(2)
                .HasColumnName("order_status")
                .IsRequired()
                .HasConversion<string>()
                .HasMaxLength(50)
                .HasComment("교환 주문 상태");
            builder.Property(o => o.PlanetId)
                .HasColumnOrder(3)
                .HasColumnName("planet_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("플래닛 아이디");
            // The relationship has no navigation property on either side. Restrict blocks deleting
            // a PlanetInfo row while any order still references it.
            builder.HasOne<PlanetInfo>()
                .WithMany()
                .HasForeignKey(o => o.PlanetId)
                .OnDelete(DeleteBehavior.Restrict)
                .HasConstraintName("FK_PlanetExchangeOrder_PlanetInfo");
            // The entity defaults SeasonId to an empty string, which satisfies NOT NULL, so an
            // order saved without a season stores '' instead of failing.
            builder.Property(o => o.SeasonId)
                .HasColumnOrder(4)
                .HasColumnName("season_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("시즌 아이디");
            builder.Property(o => o.ExchangeMetaId)
                .HasColumnOrder(5)
                .HasColumnName("exchange_meta_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("교환 메타 아이디");
            // The column is a 4-byte INT, matching the int property; the same holds for both item
            // quantity columns below.
            builder.Property(o => o.ExchangeMetaAmount)
                .HasColumnOrder(6)
                .HasColumnName("exchange_meta_amount")
                .HasColumnType("INT")
                .IsRequired()
                .HasComment("교환 메타 수량");
            builder.Property(o => o.AccountId)
                .HasColumnOrder(7)
                .HasColumnName("account_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("SSO 아이디");
            builder.Property(o => o.UserGuid)
                .HasColumnOrder(8)
                .HasColumnName("user_guid")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("유저 아이디 (GUID)");
            builder.Property(o => o.Nickname)
                .HasColumnOrder(9)
                .HasColumnName("nickname")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("유저 닉네임");
            // BribevikItemType uses the same name-as-text conversion as order_status, so renaming
            // its members has the same effect on stored rows.
            builder.Property(o => o.BribevikItemType)
                .HasColumnOrder(10)
                .HasColumnName("bribevik_item_type")
                .IsRequired()
                .HasConversion<string>()
                .HasMaxLength(50)
                .HasComment("Bribevik 아이템 타입");
            builder.Property(o => o.BribevikItemId)
                .HasColumnOrder(11)
                .HasColumnName("bribevik_item_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("Bribevik 아이템 아이디");
            // The column name drops "Delta", so queries must use bribevik_item_quantity.
            builder.Property(o => o.BribevikItemDeltaAmount)
                .HasColumnOrder(12)
                .HasColumnName("bribevik_item_quantity")
                .HasColumnType("INT")
                .IsRequired()
                .HasComment("Bribevik 아이템 갯수");
            builder.Property(o => o.PlanetItemType)
                .HasColumnOrder(13)
                .HasColumnName("planet_item_type")
                .IsRequired()
                .HasConversion<string>()
                .HasMaxLength(50)
                .HasComment("플래닛 아이템 타입");
            builder.Property(o => o.PlanetItemId)
                .HasColumnOrder(14)
                .HasColumnName("planet_item_id")
                .HasMaxLength(50)
                .IsRequired()
                .HasComment("플래닛 아이템 아이디");
            builder.Property(o => o.PlanetItemDeltaAmount)
                .HasColumnOrder(15)
                .HasColumnName("planet_item_quantity")
                .HasColumnType("INT")
                .IsRequired()
                .HasComment("플래닛 아이템 갯수");
            // While CreatedAt still holds default(DateTime), EF Core leaves it out of the INSERT
            // and the database fills in CURRENT_TIMESTAMP; any other value is written as given.
            builder.Property(o => o.CreatedAt)
                .HasColumnOrder(16)
                .HasColumnName("created_at")
                .HasColumnType("TIMESTAMP")
                .IsRequired()
                .HasDefaultValueSql("CURRENT_TIMESTAMP")
                .HasComment("교환 주문 시작 시간");
            // This is a nullable TIMESTAMP matching the DateTime? property, so it holds NULL until
            // code sets CompletedAt.
            builder.Property(o => o.CompletedAt)
                .HasColumnOrder(17)
                .HasColumnName("completed_at")
                .HasColumnType("TIMESTAMP")
                .IsRequired(false)
                .HasComment("교환 주문 완료 시간");
        }
    }
}
