/*
 * An Entity Framework Core migration for MySQL that removes the planet id column from each of the
 * two daily exchange-limit tables. Up drops the index on the total-limits planet_id column before
 * dropping that column, then drops PlanetId from the user-limits table. Down reverses this: it
 * re-adds both columns and only then rebuilds the index, because the index needs its column to
 * exist. BuildTargetModel is not run against the database. It records the whole model as it stands
 * after Up, which EF tooling compares against when the next migration is generated.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(BrokerCore.Repository.Context.MetaverseBrokerDbContext))]
    [Migration("20250317032756_SchemaChanges_122745")]
    public partial class SchemaChanges_122745 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The index is built on the planet_id column dropped below, so it is removed first.
            // Down recreates them in the opposite order.
            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_order_amount_total_limits_planet_id",
                table: "planet_exchange_order_amount_total_limits");

            // This column is named PlanetId exactly as written, unlike the snake_case names used
            // elsewhere. Any raw SQL against an older schema has to use that spelling. No index is
            // dropped for it here.
            migrationBuilder.DropColumn(
                name: "PlanetId",
                table: "planet_exchange_order_amount_user_limits");

            // With both planet columns gone, the snapshot keys for the limit tables hold no planet
            // at all. Daily totals are therefore no longer kept apart per planet.
            migrationBuilder.DropColumn(
                name: "planet_id",
                table: "planet_exchange_order_amount_total_limits");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down only restores the column shape. The planet ids dropped by Up are not recovered,
            // and no default value is given for this NOT NULL longtext column.
            migrationBuilder.AddColumn<string>(
                name: "PlanetId",
                table: "planet_exchange_order_amount_user_limits",
                type: "longtext",
                nullable: false)
                .Annotation("MySql:CharSet", "utf8mb4");

            // This restored column is a varchar(50) rather than longtext, which lets MySQL index
            // it below. Existing rows get the default value given here, not their former planet
            // ids.
            migrationBuilder.AddColumn<string>(
                name: "planet_id",
                table: "planet_exchange_order_amount_total_limits",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                defaultValue: "",
                comment: "플래닛 아이디")
                .Annotation("MySql:CharSet", "utf8mb4");

            // This must run after the AddColumn above, since the index refers to planet_id.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_total_limits_planet_id",
                table: "planet_exchange_order_amount_total_limits",
                column: "planet_id");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
// This snapshot is metadata only. The 64-character identifier limit matches the maximum name
// length MySQL allows for tables, columns and indexes.
modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

// Applies the MySQL provider's auto-increment value-generation convention to the whole model
// before any entity is configured.
MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

// planet_info is the parent table: its string key planet_id is the column that the foreign key on
// planet_item_exchange_order points to, further down.
modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    // The database fills this on insert through its default, and EF reads the
                    // value back because it is marked as generated on add.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("created_at")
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
                    // only treats it as generated on insert, so a tracked entity may hold a stale
                    // value after an update.
                    b.Property<DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasColumnName("updated_at")
                        .HasComment("수정 시간");

                    b.HasKey("PlanetId");

                    // None of these three indexes is marked unique, so duplicate company names,
                    // planet names or secret keys are not rejected by the schema.
                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    b.HasIndex("SecretKey");

                    b.ToTable("planet_info", (string)null);
                });

modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // HasColumnOrder affects only the column order when the table is created. The
                    // orders 1 to 16 set the physical layout, not the order in which the
                    // properties are declared here.
                    b.Property<string>("OrderId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasColumnOrder(1)
                        .HasComment("교환 주문 아이디 (GUID)");

                    // The account id is a varchar(50) string here, whereas sapphire_exchange_order
                    // stores its account id as bigint unsigned. Joins between the two tables need
                    // a conversion.
                    b.Property<string>("AccountId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("account_id")
                        .HasColumnOrder(7)
                        .HasComment("SSO 아이디");

                    // This is a signed INT, so a negative delta is storable. The property name
                    // differs from the column name bribevik_item_quantity, so queries written in
                    // SQL must use the column name.
                    b.Property<int>("BribevikItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("bribevik_item_quantity")
                        .HasColumnOrder(11)
                        .HasComment("칼리버스 아이템 갯수");

                    b.Property<string>("BribevikItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("bribevik_item_id")
                        .HasColumnOrder(10)
                        .HasComment("칼리버스 아이템 아이디");

                    b.Property<string>("BribevikItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("bribevik_item_type")
                        .HasColumnOrder(9)
                        .HasComment("칼리버스 아이템 타입");

                    // This is the only nullable timestamp on this entity, so a row can exist
                    // without a completion time.
                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("completed_at")
                        .HasColumnOrder(16)
                        .HasComment("교환 주문 완료 시간");

                    // Uppercase TIMESTAMP here and lowercase timestamp in planet_info are the same
                    // MySQL type.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasColumnOrder(15)
                        .HasComment("교환 주문 시작 시간");

                    // A signed INT, so quantities are limited to the 32-bit range of about plus or
                    // minus 2.1 billion.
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

                    b.Property<string>("OrderStatus")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_status")
                        .HasColumnOrder(2)
                        .HasComment("교환 주문 상태");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasColumnOrder(3)
                        .HasComment("플래닛 아이디");

                    // As with the other delta amount, the property name differs from its column,
                    // planet_item_quantity.
                    b.Property<int>("PlanetItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("planet_item_quantity")
                        .HasColumnOrder(14)
                        .HasComment("플래닛 아이템 갯수");

                    b.Property<string>("PlanetItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_item_id")
                        .HasColumnOrder(13)
                        .HasComment("플래닛 아이템 아이디");

                    b.Property<string>("PlanetItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_item_type")
                        .HasColumnOrder(12)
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

                    // The single-column key is the order id. Every other lookup column listed
                    // below has only a non-unique index.
                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("SeasonId");

                    b.HasIndex("UserGuid");

                    b.ToTable("planet_item_exchange_order", (string)null);
                });

// The total-limit table has no planet column in this model, which matches the column dropped in
// Up.
modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrderAmountTotalLimit", b =>
                {
                    b.Property<string>("ExchangeMetaId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("exchange_meta_id")
                        .HasComment("교환 메타 아이디");

                    // DateOnly maps to a MySQL date with no time part, so all orders on one
                    // calendar date share a key value.
                    b.Property<DateOnly>("ExchangeDate")
                        .HasColumnType("date")
                        .HasColumnName("exchange_date")
                        .HasComment("교환 일자");

                    b.Property<string>("SeasonId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("season_id")
                        .HasComment("시즌 아이디");

                    // Unlike planet_info, these timestamps have no database default. The stored
                    // value is whatever the entity carries at insert or update.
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

                    // The composite key allows one row per exchange meta, date and season. For
                    // example, meta A on one date in season S can have only one row. A second
                    // insert for the same three values violates the key and must update the
                    // existing row instead.
                    b.HasKey("ExchangeMetaId", "ExchangeDate", "SeasonId");

                    b.HasIndex("ExchangeDate");

                    b.HasIndex("ExchangeMetaId");

                    b.HasIndex("SeasonId");

                    b.ToTable("planet_exchange_order_amount_total_limits", (string)null);
                });

// The user-limit key adds UserGuid to the three total-limit key columns, so each user gets one row
// per meta, date and season. PlanetId is absent here as well, matching Up.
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

                    b.HasKey("ExchangeMetaId", "ExchangeDate", "SeasonId", "UserGuid");

                    b.HasIndex("ExchangeDate");

                    b.HasIndex("ExchangeMetaId");

                    b.HasIndex("SeasonId");

                    b.HasIndex("UserGuid");

                    b.ToTable("planet_exchange_order_amount_user_limits", (string)null);
                });

// Sapphire orders use different types from item orders: a ulong account id, a tinyint status and
// decimal amounts.
modelBuilder.Entity("BrokerCore.DbEntity.SapphireExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasComment("사파이어 교환 주문 아이디 guid");

                    // bigint unsigned holds the full ulong range, so any ulong account id can be
                    // stored.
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

                    // The status is a signed tinyint mapped to sbyte, giving a range of -128 to
                    // 127. In planet_item_exchange_order the status is a varchar string instead.
                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasColumnName("order_status")
                        .HasComment("사파이어 교환 주문 상태");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasComment("플래닛 아이디");

                    // decimal(20, 0) stores whole numbers of up to 20 digits, which covers the
                    // ulong maximum of 18446744073709551615 (20 digits). The column name,
                    // planet_money_amount, differs from the property name.
                    b.Property<decimal>("PlanetMoneyIncDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("planet_money_amount")
                        .HasComment("플래닛에서 발급한 재화 수량");

                    // This has the same whole-number precision as the planet money column, and
                    // again the column name differs from the property name.
                    b.Property<decimal>("SapphireReducedDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("sapphire_reduced_amount")
                        .HasComment("사파이어 차감 수량");

                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("user_guid")
                        .HasComment("유저 아이디");

                    // The order id is a varchar(50) key with no max-length facet, unlike the item
                    // order key that sets HasMaxLength(50).
                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("UserGuid");

                    b.ToTable("sapphire_exchange_order", (string)null);
                });

// A second Entity call for an existing type adds to its configuration. Here it holds only the
// relationship, which sits apart from the property list above.
modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // There is no navigation on either side. The required foreign key ties each
                    // item order's planet_id to a planet_info row, and Restrict makes the database
                    // refuse to delete a planet that still has orders. sapphire_exchange_order has
                    // no such foreign key in this model.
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
