/*
 * Renames the planet item exchange orders table from planet_exchange_orders to
 * PlanetItemExchangeOrders and gives each of its sixteen columns an explicit column-order
 * annotation. Column types, lengths, nullability, comments and character sets stay as they were.
 * Up drops the primary key and five single-column indexes, renames the table, annotates the
 * columns and re-adds the key on order_id under a name built from the new table name; it does not
 * recreate the indexes. Down runs the same steps in reverse, restoring the old key name and all
 * five indexes. BuildTargetModel records the model as it stands after Up, including two entities
 * that Up does not touch.
 */
#nullable disable
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(MetaverseBrokerDbContext))]
    [Migration("20250314062930_SchemaChanges_152918")]
    public class SchemaChanges_152918 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key is dropped before the rename and added back at the end of Up. It therefore
            // returns as PK_PlanetItemExchangeOrders, matching the new table name, while still
            // covering only order_id.
            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_exchange_orders",
                table: "planet_exchange_orders");

            // The five indexes named after the old table are dropped while the table still has its
            // old name. The target model declares no indexes for this entity, so Up creates none
            // in their place and only Down builds them again.
            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_orders_account_id",
                table: "planet_exchange_orders");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_orders_created_at",
                table: "planet_exchange_orders");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_orders_order_status",
                table: "planet_exchange_orders");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_orders_planet_id",
                table: "planet_exchange_orders");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_orders_user_guid",
                table: "planet_exchange_orders");

            // The rename runs after the key and indexes are gone and before any AlterColumn. From
            // here on, every call in Up must name the table PlanetItemExchangeOrders, because the
            // old name no longer exists.
            migrationBuilder.RenameTable(
                name: "planet_exchange_orders",
                newName: "PlanetItemExchangeOrders");

            // Every AlterColumn in Up restates the old type, length, nullability, comment and
            // utf8mb4 character set unchanged; the only addition is the Relational:ColumnOrder
            // annotation, here 8 for user_guid. Across the sixteen calls, the orders run from 1
            // for order_id to 16 for completed_at, with no gaps or repeats.
            migrationBuilder.AlterColumn<string>(
                name: "user_guid",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "유저 아이디 (GUID)",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "유저 아이디 (GUID)")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 8)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // season_id takes position 4, after planet_id at 3 and before exchange_meta_id at 5.
            migrationBuilder.AlterColumn<string>(
                name: "season_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "시즌 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "시즌 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 4)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // The planet item columns are grouped at 12, 13 and 14: the type here at 12, then the
            // item id at 13 and the quantity at 14. This mirrors the bribevik group at 9, 10 and
            // 11.
            migrationBuilder.AlterColumn<string>(
                name: "planet_item_type",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 12)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // Integer columns carry no character set, so this call adds only the column-order
            // annotation and has no OldAnnotation to restate. INT is signed and holds values from
            // -2147483648 to 2147483647.
            migrationBuilder.AlterColumn<int>(
                name: "planet_item_quantity",
                table: "PlanetItemExchangeOrders",
                type: "INT",
                nullable: false,
                comment: "플래닛 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "플래닛 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 14);

            migrationBuilder.AlterColumn<string>(
                name: "planet_item_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 13)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<string>(
                name: "planet_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 3)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // order_status gets position 2, directly after the key column order_id.
            migrationBuilder.AlterColumn<string>(
                name: "order_status",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 주문 상태",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 주문 상태")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 2)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<string>(
                name: "exchange_meta_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 메타 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 메타 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 5)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // exchange_meta_amount at 6 follows its id, exchange_meta_id, at 5.
            migrationBuilder.AlterColumn<int>(
                name: "exchange_meta_amount",
                table: "PlanetItemExchangeOrders",
                type: "INT",
                nullable: false,
                comment: "교환 메타 수량",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "교환 메타 수량")
                .Annotation("Relational:ColumnOrder", 6);

            // The CURRENT_TIMESTAMP default is passed as both the new and the old value because
            // AlterColumn describes the whole column. Leaving defaultValueSql out here would
            // describe created_at as having no default.
            migrationBuilder.AlterColumn<System.DateTime>(
                name: "created_at",
                table: "PlanetItemExchangeOrders",
                type: "TIMESTAMP",
                nullable: false,
                comment: "교환 주문 시작 시간",
                defaultValueSql: "CURRENT_TIMESTAMP",
                oldClrType: typeof(System.DateTime),
                oldType: "TIMESTAMP",
                oldDefaultValueSql: "CURRENT_TIMESTAMP",
                oldComment: "교환 주문 시작 시간")
                .Annotation("Relational:ColumnOrder", 15);

            // completed_at keeps nullable: true on both sides, so rows that have no completion
            // time stay valid. It takes the last position, 16.
            migrationBuilder.AlterColumn<System.DateTime>(
                name: "completed_at",
                table: "PlanetItemExchangeOrders",
                type: "TIMESTAMP",
                nullable: true,
                comment: "교환 주문 완료 시간",
                oldClrType: typeof(System.DateTime),
                oldType: "TIMESTAMP",
                oldNullable: true,
                oldComment: "교환 주문 완료 시간")
                .Annotation("Relational:ColumnOrder", 16);

            // Only the column order changes here. bribevik_item_type becomes position 9.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_type",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 9)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // Only the column order changes here. bribevik_item_quantity becomes position 11,
            // after its id at 10.
            migrationBuilder.AlterColumn<int>(
                name: "bribevik_item_quantity",
                table: "PlanetItemExchangeOrders",
                type: "INT",
                nullable: false,
                comment: "칼리버스 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "칼리버스 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 11);

            // Only the column order changes here. bribevik_item_id becomes position 10.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 10)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // account_id at 7 sits between exchange_meta_amount at 6 and user_guid at 8.
            migrationBuilder.AlterColumn<string>(
                name: "account_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "SSO 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "SSO 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 7)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // order_id gets position 1 and is the single column the new primary key is built on in
            // the next step.
            migrationBuilder.AlterColumn<string>(
                name: "order_id",
                table: "PlanetItemExchangeOrders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 주문 아이디 (GUID)",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 주문 아이디 (GUID)")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 1)
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // The key is re-added only after the table carries its new name, which is why its name
            // matches the table. The key column is still order_id, so rows that were unique under
            // the old key stay unique under this one.
            migrationBuilder.AddPrimaryKey(
                name: "PK_PlanetItemExchangeOrders",
                table: "PlanetItemExchangeOrders",
                column: "order_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the key named for the new table before renaming back, mirroring the
            // first step of Up. The name here must be the one added at the end of Up.
            migrationBuilder.DropPrimaryKey(
                name: "PK_PlanetItemExchangeOrders",
                table: "PlanetItemExchangeOrders");

            // After this rename, every call in Down refers to planet_exchange_orders.
            migrationBuilder.RenameTable(
                name: "PlanetItemExchangeOrders",
                newName: "planet_exchange_orders");

            // Each AlterColumn in Down keeps the same column definition and moves the column-order
            // value into OldAnnotation, with no new order annotation. This removes the explicit
            // order that Up added; here user_guid gives up position 8.
            migrationBuilder.AlterColumn<string>(
                name: "user_guid",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "유저 아이디 (GUID)",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "유저 아이디 (GUID)")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 8);

            migrationBuilder.AlterColumn<string>(
                name: "season_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "시즌 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "시즌 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 4);

            migrationBuilder.AlterColumn<string>(
                name: "planet_item_type",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 12);

            // For INT columns, only the OldAnnotation for the order appears, since there is no
            // character set to restate.
            migrationBuilder.AlterColumn<int>(
                name: "planet_item_quantity",
                table: "planet_exchange_orders",
                type: "INT",
                nullable: false,
                comment: "플래닛 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "플래닛 아이템 갯수")
                .OldAnnotation("Relational:ColumnOrder", 14);

            migrationBuilder.AlterColumn<string>(
                name: "planet_item_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 13);

            migrationBuilder.AlterColumn<string>(
                name: "planet_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 3);

            migrationBuilder.AlterColumn<string>(
                name: "order_status",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 주문 상태",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 주문 상태")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 2);

            migrationBuilder.AlterColumn<string>(
                name: "exchange_meta_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 메타 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 메타 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 5);

            migrationBuilder.AlterColumn<int>(
                name: "exchange_meta_amount",
                table: "planet_exchange_orders",
                type: "INT",
                nullable: false,
                comment: "교환 메타 수량",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "교환 메타 수량")
                .OldAnnotation("Relational:ColumnOrder", 6);

            // CURRENT_TIMESTAMP is restated on both sides here too, so Down keeps the default on
            // created_at.
            migrationBuilder.AlterColumn<System.DateTime>(
                name: "created_at",
                table: "planet_exchange_orders",
                type: "TIMESTAMP",
                nullable: false,
                comment: "교환 주문 시작 시간",
                defaultValueSql: "CURRENT_TIMESTAMP",
                oldClrType: typeof(System.DateTime),
                oldType: "TIMESTAMP",
                oldDefaultValueSql: "CURRENT_TIMESTAMP",
                oldComment: "교환 주문 시작 시간")
                .OldAnnotation("Relational:ColumnOrder", 15);

            migrationBuilder.AlterColumn<System.DateTime>(
                name: "completed_at",
                table: "planet_exchange_orders",
                type: "TIMESTAMP",
                nullable: true,
                comment: "교환 주문 완료 시간",
                oldClrType: typeof(System.DateTime),
                oldType: "TIMESTAMP",
                oldNullable: true,
                oldComment: "교환 주문 완료 시간")
                .OldAnnotation("Relational:ColumnOrder", 16);

            // The bribevik columns lose positions 9, 10 and 11 in the same way as the planet item
            // columns do above.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_type",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 9);

            migrationBuilder.AlterColumn<int>(
                name: "bribevik_item_quantity",
                table: "planet_exchange_orders",
                type: "INT",
                nullable: false,
                comment: "칼리버스 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "칼리버스 아이템 갯수")
                .OldAnnotation("Relational:ColumnOrder", 11);

            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 10);

            migrationBuilder.AlterColumn<string>(
                name: "account_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "SSO 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "SSO 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 7);

            // order_id is the last column to lose its order before the key is rebuilt on it.
            migrationBuilder.AlterColumn<string>(
                name: "order_id",
                table: "planet_exchange_orders",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "교환 주문 아이디 (GUID)",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "교환 주문 아이디 (GUID)")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 1);

            // The old key name is restored on the same order_id column before the indexes are
            // rebuilt. Together with the index calls below, this returns the table to the key and
            // index set that Up removed.
            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_exchange_orders",
                table: "planet_exchange_orders",
                column: "order_id");

            // The five indexes come back with their original names and single columns: account_id,
            // created_at, order_status, planet_id and user_guid. These match the five dropped at
            // the start of Up.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_account_id",
                table: "planet_exchange_orders",
                column: "account_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_created_at",
                table: "planet_exchange_orders",
                column: "created_at");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_order_status",
                table: "planet_exchange_orders",
                column: "order_status");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_planet_id",
                table: "planet_exchange_orders",
                column: "planet_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_user_guid",
                table: "planet_exchange_orders",
                column: "user_guid");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // MaxIdentifierLength 64 matches MySQL's limit on identifier length. Names used in
            // this migration, such as PK_PlanetItemExchangeOrders at 27 characters, fit well
            // within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

            // Up issues no operations for planet_info; this entity is recorded so the snapshot
            // describes the whole model. Its key column planet_id is varchar(50) with no declared
            // max length, unlike the exchange order columns.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    // ValueGeneratedOnAdd combined with a CURRENT_TIMESTAMP default means that
                    // when CreatedAt still holds default(DateTime) on insert, EF leaves the column
                    // out and the database writes the current time.
                    b.Property<System.DateTime>("CreatedAt")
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

                    // The ON UPDATE clause makes MySQL refresh updated_at whenever the row
                    // changes. EF only knows the value as generated on add, so after an update the
                    // tracked UpdatedAt can differ from the stored one until the entity is
                    // reloaded.
                    b.Property<System.DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasColumnName("updated_at")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasComment("수정 시간");

                    b.HasKey("PlanetId");

                    // The three indexes on CompanyName, PlanetName and SecretKey are not declared
                    // unique, so the model allows duplicate values in each of those columns.
                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    b.HasIndex("SecretKey");

                    b.ToTable("planet_info", (string)null);
                });

            // This entity maps to the renamed table, and its sixteen properties carry the same
            // orders that Up assigns. It declares no indexes, which agrees with Up dropping five
            // indexes and adding none.
            modelBuilder.Entity("BrokerCore.DbEntity.PlanetItemExchangeOrder", b =>
                {
                    // OrderId has no IsRequired, but as the key it is non-nullable, matching
                    // order_id as the primary key column.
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

                    // The property name differs from the column name. BribevikItemDeltaAmount is
                    // stored in bribevik_item_quantity, so queries written in SQL must use the
                    // column name.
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

                    // CompletedAt is DateTime? and maps to the nullable completed_at column, so it
                    // reads as null for rows with no completion time.
                    b.Property<System.DateTime?>("CompletedAt")
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("completed_at")
                        .HasColumnOrder(16)
                        .HasComment("교환 주문 완료 시간");

                    // A CreatedAt left at default(DateTime) is not sent on insert, so the stored
                    // value comes from CURRENT_TIMESTAMP rather than from the entity.
                    b.Property<System.DateTime>("CreatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TIMESTAMP")
                        .HasColumnName("created_at")
                        .HasColumnOrder(15)
                        .HasDefaultValueSql("CURRENT_TIMESTAMP")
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

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasColumnOrder(3)
                        .HasComment("플래닛 아이디");

                    // PlanetItemDeltaAmount is stored in planet_item_quantity, the same kind of
                    // name mismatch as on the bribevik side, so SQL written by hand must use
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

                    // The key is on OrderId alone, matching PK_PlanetItemExchangeOrders created at
                    // the end of Up.
                    b.HasKey("OrderId");

                    // This table name is the target of RenameTable in Up; it has to stay in step
                    // with the name the migration gives the table.
                    b.ToTable("PlanetItemExchangeOrders");
                });

            // Up issues no operations for sapphire_exchange_order. Its account_id is bigint
            // unsigned mapped to ulong, while PlanetItemExchangeOrders stores account_id as
            // varchar(50). The same column name therefore holds different types in the two tables.
            modelBuilder.Entity("BrokerCore.DbEntity.SapphireExchangeOrder", b =>
                {
                    b.Property<string>("OrderId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("order_id")
                        .HasComment("사파이어 교환 주문 아이디 guid");

                    b.Property<ulong>("AccountId")
                        .HasColumnType("bigint unsigned")
                        .HasColumnName("account_id")
                        .HasComment("sso 계정 아이디");

                    b.Property<System.DateTime?>("CompletedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("completed_at")
                        .HasComment("사파이어 교환 주문 완료 시간");

                    // CreatedAt here has no default SQL and no ValueGeneratedOnAdd. EF writes
                    // whatever value the entity holds, including default(DateTime) if it was never
                    // set.
                    b.Property<System.DateTime>("CreatedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("created_at")
                        .HasComment("사파이어 교환 주문 시작 시간");

                    // OrderStatus is an sbyte on tinyint, ranging from -128 to 127, whereas the
                    // planet item order keeps its status as a varchar(50) string.
                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasColumnName("order_status")
                        .HasComment("사파이어 교환 주문 상태");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasComment("플래닛 아이디");

                    // decimal(20, 0) holds whole numbers of up to 20 digits, enough for any ulong
                    // up to 18446744073709551615, and keeps no fractional part.
                    // PlanetMoneyIncDelta and SapphireReducedDelta are stored in
                    // planet_money_amount and sapphire_reduced_amount, so SQL must use those
                    // column names.
                    b.Property<decimal>("PlanetMoneyIncDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("planet_money_amount")
                        .HasComment("플래닛에서 발급한 재화 수량");

                    b.Property<decimal>("SapphireReducedDelta")
                        .HasColumnType("decimal(20, 0)")
                        .HasColumnName("sapphire_reduced_amount")
                        .HasComment("사파이어 차감 수량");

                    // UserGuid is required but has no declared max length, unlike user_guid in the
                    // exchange order table, which is limited to 50.
                    b.Property<string>("UserGuid")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("user_guid")
                        .HasComment("유저 아이디");

                    b.HasKey("OrderId");

                    // These five non-unique single-column indexes cover the same five column names
                    // that Down recreates for planet_exchange_orders.
                    b.HasIndex("AccountId");

                    b.HasIndex("CreatedAt");

                    b.HasIndex("OrderStatus");

                    b.HasIndex("PlanetId");

                    b.HasIndex("UserGuid");

                    b.ToTable("sapphire_exchange_order", (string)null);
                });
        }
    }
}
