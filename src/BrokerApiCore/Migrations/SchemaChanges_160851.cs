/*
 * Adds a foreign key so that every planet_item_exchange_order row must name an existing
 * planet_info row through planet_id, and removes it again when the migration is rolled back. Up
 * and Down touch only that one constraint. BuildTargetModel records the whole entity model as it
 * stands after Up, and EF Core compares against it when later migrations are generated. The
 * constraint name must be identical in Up, in Down and in the relationship at the end of
 * BuildTargetModel, or the next generated migration would drop and recreate the key.
 */
using System;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Pomelo.EntityFrameworkCore.MySql.Metadata;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <summary>
    /// EF Core applies migrations in the order of this identifier and writes it to the migrations
    /// history table once Up succeeds, so it must stay unique and unchanged after being applied
    /// anywhere.
    /// </summary>
    [DbContext(typeof(MetaverseBrokerDbContext))]
    [Migration("20250314070903_SchemaChanges_160851")]
    public class SchemaChanges_160851 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // With Restrict, deleting a planet_info row that still has orders fails, and so does
            // inserting or updating an order whose planet_id is not in planet_info. MySQL also
            // checks existing order rows when the key is added, so any order that already points
            // at a missing planet makes Up fail.
            migrationBuilder.AddForeignKey(
                name: "FK_PlanetExchangeOrder_PlanetInfo",
                table: "planet_item_exchange_order",
                column: "planet_id",
                principalTable: "planet_info",
                principalColumn: "planet_id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the constraint is removed, so after rollback orders can again hold any
            // planet_id and planet_info rows can be deleted freely.
            migrationBuilder.DropForeignKey(
                name: "FK_PlanetExchangeOrder_PlanetInfo",
                table: "planet_item_exchange_order");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // MySQL limits identifiers to 64 characters, and EF Core shortens longer generated key
            // and index names to fit.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            // This sets the Pomelo auto-increment value-generation convention for the model, but
            // every key below is a string, so no column here is made auto-increment.
            MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

            modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    // As the primary key it is required without IsRequired, and its varchar(50)
                    // type must stay compatible with planet_id in the order table for MySQL to
                    // accept the foreign key.
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    // ValueGeneratedOnAdd with a CURRENT_TIMESTAMP default means that when the
                    // entity still holds the default DateTime, EF Core leaves the column out of
                    // the INSERT and the database stamps the time.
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

                    // The ON UPDATE clause makes MySQL refresh this column on every row update,
                    // but EF Core only treats it as generated on insert, so a tracked entity keeps
                    // its old value after SaveChanges on an update.
                    b.Property<DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasColumnName("updated_at")
                        .HasComment("수정 시간");

                    b.HasKey("PlanetId");

                    // These indexes are not unique, so two planets may share a company name,
                    // planet name or secret key.
                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    b.HasIndex("SecretKey");

                    // Passing null for the schema keeps the table in the connection's default
                    // database.
                    b.ToTable("planet_info", (string)null);
                });

            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // HasColumnOrder only affects the column order when the table is created; the
                    // orders run from 1 for order_id to 16 for completed_at, and changing them
                    // does not move columns in an existing table.
                    b.Property<string>("OrderId")
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasColumnOrder(1)
                        .HasComment("교환 주문 아이디 (GUID)");

                    b.Property<string>("AccountId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("account_id")
                        .HasColumnOrder(7)
                        .HasComment("SSO 아이디");

                    // The property name and the column name differ here, so queries written in SQL
                    // must use caliverse_item_quantity. As a non-nullable int it is required
                    // without IsRequired.
                    b.Property<int>("CaliverseItemDeltaAmount")
                        .HasColumnType("INT")
                        .HasColumnName("caliverse_item_quantity")
                        .HasColumnOrder(11)
                        .HasComment("칼리버스 아이템 갯수");

                    b.Property<string>("CaliverseItemId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("caliverse_item_id")
                        .HasColumnOrder(10)
                        .HasComment("칼리버스 아이템 아이디");

                    b.Property<string>("CaliverseItemType")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("caliverse_item_type")
                        .HasColumnOrder(9)
                        .HasComment("칼리버스 아이템 타입");

                    // The only nullable column in this table, so an order row can exist with
                    // completed_at left empty.
                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("completed_at")
                        .HasColumnOrder(16)
                        .HasComment("교환 주문 완료 시간");

                    // Like CreatedAt on planet_info, the database fills this when the entity
                    // carries the default DateTime on insert.
                    b.Property<DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TIMESTAMP")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasColumnOrder(15)
                        .HasComment("교환 주문 시작 시간");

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

                    // Required and varchar(50) like planet_info.planet_id, which lets it carry the
                    // foreign key added in Up.
                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasColumnOrder(3)
                        .HasComment("플래닛 아이디");

                    // Mapped to planet_item_quantity rather than a column named after the
                    // property.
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

                    b.HasKey("OrderId");

                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    // MySQL needs an index on a foreign key column, and this existing index on
                    // planet_id serves for that, besides speeding up lookups of a planet's orders.
                    b.HasIndex("PlanetId");

                    b.HasIndex("SeasonId");

                    b.HasIndex("UserGuid");

                    b.ToTable("planet_item_exchange_order", (string)null);
                });

            modelBuilder.Entity("BrokerCore.DbEntity.SapphireExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasComment("사파이어 교환 주문 아이디 guid");

                    // Unlike the item order table, where account_id is a string, this table stores
                    // the account as an unsigned 64-bit number, so the two columns cannot be
                    // joined without a conversion.
                    b.Property<ulong>("AccountId")
                        .HasColumnType("bigint unsigned")
                        .HasColumnName("account_id")
                        .HasComment("sso 계정 아이디");

                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("completed_at")
                        .HasComment("사파이어 교환 주문 완료 시간");

                    // There is no database default and no value generation here, so the insert
                    // always writes whatever DateTime the entity holds.
                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("created_at")
                        .HasComment("사파이어 교환 주문 시작 시간");

                    // Stored as a signed byte, so status codes must fit in the range from -128 to
                    // 127, while the item order table keeps its status as text.
                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasColumnName("order_status")
                        .HasComment("사파이어 교환 주문 상태");

                    // This planet_id is required but has no foreign key to planet_info in this
                    // model, so nothing in the database checks that the planet exists.
                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasComment("플래닛 아이디");

                    // With decimal(20, 0), amounts are whole numbers of up to 20 digits; for
                    // example 18446744073709551615, the largest ulong, fits, while any fractional
                    // part is not kept by the column.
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

                    b.ToTable("sapphire_exchange_order", (string)null);
                });

            // Relationships are configured in a separate block for an entity already described
            // above, which EF Core combines into the same entity type.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // Passing null and calling an empty WithMany means neither class has a
                    // navigation property for this link. Restrict and IsRequired here match the
                    // Restrict action and the required planet_id used in Up.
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
