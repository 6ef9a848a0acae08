/*
 * Adds the non-null season_id column to planet_exchange_orders and removes it again on rollback.
 * Up and Down are exact inverses over that one column. BuildTargetModel records the full entity
 * model as it stands once Up has run: planet records, planet item exchange orders and sapphire
 * exchange orders. EF Core compares against that snapshot when it generates the next migration, so
 * it must match the real entity classes.
 */
using System;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Pomelo.EntityFrameworkCore.MySql.Metadata;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(MetaverseBrokerDbContext))]
    [Migration("20250314055515_SchemaChanges_145503")]
    public class SchemaChanges_145503 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so rows already in the table take the declared default
            // when it is added. The utf8mb4 annotation fixes the column's character set no matter
            // what the table default is.
            migrationBuilder.AddColumn<string>(
                name: "season_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                defaultValue: "",
                comment: "시즌 아이디")
                .Annotation("MySql:CharSet", "utf8mb4");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every season value stored since Up ran, so a rollback
            // loses that data.
            migrationBuilder.DropColumn(
                name: "season_id",
                table: "planet_exchange_orders");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // A MySQL identifier can be at most 64 characters, so EF Core shortens generated index
            // and key names that would be longer.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            // Applies the Pomelo provider's auto-increment value-generation convention to the
            // model as a whole.
            MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

            modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    // The key column has no IsRequired call because EF Core already treats primary
                    // key columns as non-null.
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    // ValueGeneratedOnAdd together with the SQL default means EF leaves this
                    // column out of inserts and the database fills in the current time.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasComment("생성 시간")
                        .HasColumnName("created_at");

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

                    // The ON UPDATE clause makes MySQL refresh this value whenever the row
                    // changes. EF marks it as generated only on insert, so after an update the
                    // tracked entity keeps its old value until it is reloaded.
                    b.Property<DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasComment("수정 시간")
                        .HasColumnName("updated_at");

                    // The string planet_id is the primary key, and every order table's planet_id
                    // column stores this value.
                    b.HasKey("PlanetId");

                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    // This index lets lookups by secret key find a planet without scanning the
                    // table.
                    b.HasIndex("SecretKey");

                    // Passing null as the schema keeps the table in the connection's default
                    // database.
                    b.ToTable("planet_info", (string)null);
                });

            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // HasMaxLength(50) matches the varchar(50) type, so EF validates against the
                    // same limit that MySQL enforces.
                    b.Property<string>("OrderId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("교환 주문 아이디 (GUID)")
                        .HasColumnName("order_id");

                    b.Property<string>("AccountId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("SSO 아이디")
                        .HasColumnName("account_id");

                    // The property name says delta but the column is bribevik_item_quantity;
                    // queries written in SQL must use the column name.
                    b.Property<int>("BribevikItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasComment("칼리버스 아이템 갯수")
                        .HasColumnName("bribevik_item_quantity");

                    b.Property<string>("BribevikItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("칼리버스 아이템 아이디")
                        .HasColumnName("bribevik_item_id");

                    b.Property<string>("BribevikItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("칼리버스 아이템 타입")
                        .HasColumnName("bribevik_item_type");

                    // The column is nullable, so an order that has not finished stores NULL here
                    // until it completes.
                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasComment("교환 주문 완료 시간")
                        .HasColumnName("completed_at");

                    // The creation time is indexed, which serves queries that filter or sort
                    // orders by the time they started.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasComment("교환 주문 시작 시간")
                        .HasColumnName("created_at");

                    b.Property<int>("ExchangeMetaAmount")
                        .HasColumnType("INT")
                        .HasComment("교환 메타 수량")
                        .HasColumnName("exchange_meta_amount");

                    b.Property<string>("ExchangeMetaId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("교환 메타 아이디")
                        .HasColumnName("exchange_meta_id");

                    b.Property<string>("OrderStatus")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("교환 주문 상태")
                        .HasColumnName("order_status");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("플래닛 아이디")
                        .HasColumnName("planet_id");

                    // Like the item property above, this delta-named property is stored in
                    // planet_item_quantity. Raw SQL has to use the column name.
                    b.Property<int>("PlanetItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasComment("플래닛 아이템 갯수")
                        .HasColumnName("planet_item_quantity");

                    b.Property<string>("PlanetItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("플래닛 아이템 아이디")
                        .HasColumnName("planet_item_id");

                    b.Property<string>("PlanetItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("플래닛 아이템 타입")
                        .HasColumnName("planet_item_type");

                    // This entry describes the column that Up adds, with the same type, length,
                    // required flag and comment, so the snapshot and the schema stay in agreement.
                    b.Property<string>("SeasonId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("시즌 아이디")
                        .HasColumnName("season_id");

                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasComment("유저 아이디 (GUID)")
                        .HasColumnName("user_guid");

                    // Each order row is identified by its own string order id. The indexes that
                    // follow support lookups by account, time, status, planet and user.
                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("UserGuid");

                    // Setting the table name explicitly keeps it independent of the entity's class
                    // name.
                    b.ToTable("planet_exchange_orders", (string)null);
                });

            modelBuilder.Entity("BrokerCore.DbEntity.SapphireExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasColumnType("varchar(50)")
                        .HasComment("사파이어 교환 주문 아이디 guid")
                        .HasColumnName("order_id");

                    // Unlike the planet item orders, which store the account id as varchar(50),
                    // this table stores it as an unsigned 64-bit integer.
                    b.Property<ulong>("AccountId")
                        .HasColumnType("bigint unsigned")
                        .HasComment("sso 계정 아이디")
                        .HasColumnName("account_id");

                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("timestamp")
                        .HasComment("사파이어 교환 주문 완료 시간")
                        .HasColumnName("completed_at");

                    // This column has no SQL default and no value-generation setting, so the code
                    // that creates a sapphire order must set CreatedAt itself.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp")
                        .HasComment("사파이어 교환 주문 시작 시간")
                        .HasColumnName("created_at");

                    // Status is stored as a signed tinyint rather than as the string used by the
                    // item exchange orders, so it covers -128 to 127.
                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasComment("사파이어 교환 주문 상태")
                        .HasColumnName("order_status");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasComment("플래닛 아이디")
                        .HasColumnName("planet_id");

                    // decimal(20, 0) stores whole numbers of up to 20 digits, which is enough for
                    // the full unsigned 64-bit range. The property is named IncDelta but is stored
                    // in planet_money_amount.
                    b.Property<decimal>("PlanetMoneyIncDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasComment("플래닛에서 발급한 재화 수량")
                        .HasColumnName("planet_money_amount");

                    b.Property<decimal>("SapphireReducedDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasComment("사파이어 차감 수량")
                        .HasColumnName("sapphire_reduced_amount");

                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasComment("유저 아이디")
                        .HasColumnName("user_guid");

                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("UserGuid");

                    // The table name here is singular (sapphire_exchange_order), while the item
                    // orders use planet_exchange_orders. SQL has to use each name exactly as
                    // written.
                    b.ToTable("sapphire_exchange_order", (string)null);
                });
#pragma warning restore 612, 618
        }
    }
}
