/*
 * Records, for Entity Framework Core, the MySQL schema that the migrations of
 * MetaverseBrokerDbContext have built up. It covers planet records, planet item exchange orders,
 * per-day exchange amount totals (overall and per user) and sapphire exchange orders. BuildModel
 * registers each entity by its type name string, giving its column names, SQL types, column
 * comments, keys and indexes. A later block adds the one relationship, from item exchange orders
 * to planets. EF Core compares this model with the current context model when a new migration is
 * added, so it has to keep matching what the applied migrations created.
 */
using System;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace BrokerApiCore.Migrations
{
    [DbContext(typeof(MetaverseBrokerDbContext))]
    partial class MetaverseBrokerDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Builds the whole model in one pass on the given builder. Entities are named by string
        /// rather than by CLR type, so this method does not depend on the entity classes still
        /// existing in their current shape.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The 64 limit matches MySQL's identifier length. EF Core shortens any key, index or
            // constraint name it derives that would be longer than 64 characters.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            // This convention affects integer key columns. Every key in this model is a string or
            // a composite key, so it has no column to make auto-increment.
            MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

            // The primary key planet_id is a caller-supplied varchar(50), not a generated id. The
            // exchange order foreign key below points at this column.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    // With ValueGeneratedOnAdd, EF Core leaves CreatedAt out of the INSERT when it
                    // holds the CLR default. MySQL then fills it from CURRENT_TIMESTAMP, and EF
                    // reads the stored value back.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasColumnName("created_at")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasComment("생성 시간");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("varchar(255)")
                        .HasColumnName("description");

                    b.Property<string>("PlanetName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("planet_name");

                    b.Property<string>("SecretKey")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("secret_key");

                    b.Property<string>("ServerType")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("server_type");

                    // The ON UPDATE clause makes MySQL refresh this column on every row update. EF
                    // Core only marks the property as generated on add, so a tracked entity keeps
                    // its old UpdatedAt after SaveChanges updates the row.
                    b.Property<DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasColumnName("updated_at")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasComment("수정 시간");

                    b.HasKey("PlanetId");

                    // The three indexes on planet_info are non-unique. They speed lookups by
                    // company, name or key but do not stop two rows from sharing a value.
                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    b.HasIndex("SecretKey");

                    b.ToTable("planet_info");
                });

            // HasColumnOrder sets each column's position only when the table is created. In this
            // table the columns run from order_id at 1 to completed_at at 17.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasColumnOrder(1)
                        .HasComment("교환 주문 아이디 (GUID)");

                    // account_id is a varchar here. sapphire_exchange_order stores account_id as
                    // bigint unsigned, so comparing the two columns needs a conversion.
                    b.Property<string>("AccountId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("account_id")
                        .HasColumnOrder(7)
                        .HasComment("SSO 아이디");

                    // The property name differs from the column name bribevik_item_quantity, so
                    // raw SQL must use the column name. INT is signed and allows negative values.
                    b.Property<int>("BribevikItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("bribevik_item_quantity")
                        .HasColumnOrder(12)
                        .HasComment("칼리버스 아이템 갯수");

                    b.Property<string>("BribevikItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("bribevik_item_id")
                        .HasColumnOrder(11)
                        .HasComment("칼리버스 아이템 아이디");

                    b.Property<string>("BribevikItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("bribevik_item_type")
                        .HasColumnOrder(10)
                        .HasComment("칼리버스 아이템 타입");

                    // completed_at is nullable and has no default, so a row can be inserted
                    // without it, unlike created_at.
                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("completed_at")
                        .HasColumnOrder(17)
                        .HasComment("교환 주문 완료 시간");

                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasColumnOrder(16)
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasComment("교환 주문 시작 시간");

                    // The amount is a signed INT, in the range -2147483648 to 2147483647.
                    b.Property<int>("ExchangeMetaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("exchange_meta_amount")
                        .HasColumnOrder(6)
                        .HasComment("교환 메타 수량");

                    b.Property<string>("ExchangeMetaId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("exchange_meta_id")
                        .HasColumnOrder(5)
                        .HasComment("교환 메타 아이디");

                    b.Property<string>("Nickname")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("nickname")
                        .HasColumnOrder(9)
                        .HasComment("유저 닉네임");

                    // The status is free text up to 50 characters. The sapphire table instead
                    // stores its status as a small signed number.
                    b.Property<string>("OrderStatus")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_status")
                        .HasColumnOrder(2)
                        .HasComment("교환 주문 상태");

                    // PlanetId is required and is also the foreign key declared in the
                    // relationship block at the end of BuildModel. Every order must name an
                    // existing planet_info row.
                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasColumnOrder(3)
                        .HasComment("플래닛 아이디");

                    // As with the bribevik quantity, the property name differs from the column it
                    // maps to, planet_item_quantity, so raw SQL must use the column name.
                    b.Property<int>("PlanetItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("planet_item_quantity")
                        .HasColumnOrder(15)
                        .HasComment("플래닛 아이템 갯수");

                    b.Property<string>("PlanetItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_item_id")
                        .HasColumnOrder(14)
                        .HasComment("플래닛 아이템 아이디");

                    b.Property<string>("PlanetItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_item_type")
                        .HasColumnOrder(13)
                        .HasComment("플래닛 아이템 타입");

                    b.Property<string>("SeasonId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("season_id")
                        .HasColumnOrder(4)
                        .HasComment("시즌 아이디");

                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("user_guid")
                        .HasColumnOrder(8)
                        .HasComment("유저 아이디 (GUID)");

                    // order_id is a string primary key, so the application must supply it. The
                    // order_id comment says it is a GUID.
                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    // Each index here is single-column and non-unique. Queries that filter on
                    // several of these columns together can only use one of these indexes
                    // directly.
                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("SeasonId");

                    b.HasIndex("UserGuid");

                    b.ToTable("planet_item_exchange_order");
                });

            // This table keeps one row per exchange meta, day and season, through the composite
            // key below. It has no foreign keys to the order table.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrderAmountTotalLimit", b =>
                {
                    b.Property<string>("ExchangeMetaId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("exchange_meta_id")
                        .HasComment("교환 메타 아이디");

                    // DateOnly maps to a MySQL date with no time part. Two orders for the same
                    // meta and season at 09:00 and 23:00 on one day therefore fall under the same
                    // key.
                    b.Property<DateOnly>("ExchangeDate")
                        .HasColumnType("date")
                        .HasColumnName("exchange_date")
                        .HasComment("교환 일자");

                    b.Property<string>("SeasonId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("season_id")
                        .HasComment("시즌 아이디");

                    // These timestamps have no database default and no value generation. The code
                    // that inserts or updates a row must set them. MySQL TIMESTAMP only holds
                    // instants from 1970 to 2038, so an unset DateTime does not fit.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasComment("생성 일자");

                    b.Property<int>("DailyAmount")
                        .HasColumnType("INT")
                        .HasColumnName("daily_amount")
                        .HasComment("일일 교환 메타 수량 합계");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("updated_at")
                        .HasComment("업데이트 일자");

                    // The order of the key columns sets the primary key index order. Lookups that
                    // give exchange_meta_id first can use it directly.
                    b.HasKey("ExchangeMetaId", "ExchangeDate", "SeasonId");

                    b.HasIndex("ExchangeDate");

                    b.HasIndex("ExchangeMetaId");

                    b.HasIndex("SeasonId");

                    b.ToTable("planet_exchange_order_amount_total_limits");
                });

            // This works like the total limit table, with user_guid added to the key. Each user
            // gets a separate row for each meta, day and season.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrderAmountUserLimit", b =>
                {
                    b.Property<string>("ExchangeMetaId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("exchange_meta_id")
                        .HasComment("교환 메타 아이디");

                    b.Property<DateOnly>("ExchangeDate")
                        .HasColumnType("date")
                        .HasColumnName("exchange_date")
                        .HasComment("교환 일자");

                    b.Property<string>("SeasonId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("season_id")
                        .HasComment("시즌 아이디");

                    b.Property<string>("UserGuid")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("user_guid")
                        .HasComment("유저 아이디 (GUID)");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasComment("생성 일자");

                    b.Property<int>("DailyAmount")
                        .HasColumnType("INT")
                        .HasColumnName("daily_amount")
                        .HasComment("사용자별 일일 교환 메타 수량");

                    b.Property<DateTime>("UpdatedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("updated_at")
                        .HasComment("업데이트 일자");

                    // With four key columns, the same user on the same day and season still gets
                    // separate rows for different exchange metas.
                    b.HasKey("ExchangeMetaId", "ExchangeDate", "SeasonId", "UserGuid");

                    b.HasIndex("ExchangeDate");

                    b.HasIndex("ExchangeMetaId");

                    b.HasIndex("SeasonId");

                    b.HasIndex("UserGuid");

                    b.ToTable("planet_exchange_order_amount_user_limits");
                });

            // This entity uses its own column types, with no HasMaxLength or column order.
            // order_id is varchar(60), wider than the 50 characters used elsewhere.
            modelBuilder.Entity("BrokerCore.DbEntity.SapphireExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasColumnType("varchar(60)")
                        .HasColumnName("order_id")
                        .HasComment("사파이어 교환 주문 아이디 guid");

                    // ulong maps to bigint unsigned, which covers 0 to 18446744073709551615 with
                    // no negative values.
                    b.Property<ulong>("AccountId")
                        .HasColumnType("bigint unsigned")
                        .HasColumnName("account_id")
                        .HasComment("sso 계정 아이디");

                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("completed_at")
                        .HasComment("사파이어 교환 주문 완료 시간");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("created_at")
                        .HasComment("사파이어 교환 주문 시작 시간");

                    // sbyte maps to a signed tinyint, which holds status codes from -128 to 127.
                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasColumnName("order_status")
                        .HasComment("사파이어 교환 주문 상태");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasComment("플래닛 아이디");

                    // decimal(20, 0) keeps whole numbers of up to 20 digits. Fractional parts of
                    // the C# decimal are not stored.
                    b.Property<decimal>("PlanetMoneyIncDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("planet_money_amount")
                        .HasComment("플래닛에서 발급한 재화 수량");

                    b.Property<decimal>("SapphireReducedDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("sapphire_reduced_amount")
                        .HasComment("사파이어 차감 수량");

                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("user_guid")
                        .HasComment("유저 아이디");

                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("UserGuid");

                    b.ToTable("sapphire_exchange_order");
                });

            // EF Core merges this block with the earlier configuration of the same entity type.
            // Here it only adds the relationship.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // The principal side has no navigation property, so the relationship is
                    // expressed only through PlanetId. Restrict makes MySQL reject deleting a
                    // planet_info row while any exchange order still references it; those orders
                    // must be removed or repointed first.
                    b.HasOne("BrokerCore.DbEntity.PlanetInfo", null)
                        .WithMany()
                        .HasForeignKey("PlanetId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired()
                        .HasConstraintName("FK_PlanetExchangeOrder_PlanetInfo");
                });
#pragma warning restore 612, 618
        }
    }
}
