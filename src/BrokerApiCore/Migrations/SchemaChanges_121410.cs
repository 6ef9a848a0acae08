/*
 * Creates the MySQL table that stores exchange orders on rollout and removes it on rollback. Up
 * defines every column, the primary key and five single-column secondary indexes in one pass, with
 * utf8mb4 set on each string column and on the table. Down drops only the table, which also
 * removes its key and indexes.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_121410 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every string column is varchar(50) NOT NULL, and the quantities are NOT NULL INT.
            // The comment arguments become MySQL column comments. created_at is filled by the
            // server with CURRENT_TIMESTAMP when an insert omits it. completed_at is the only
            // nullable column, so an order's row can exist before it has a completion time.
            migrationBuilder.CreateTable(
                name: "planet_exchange_orders",
                columns: table => new
                {
                    order_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "교환 주문 아이디 (GUID)")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    order_status = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "교환 주문 상태")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    exchange_meta_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "교환 메타 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    exchange_meta_amount = table.Column<int>(type: "INT", nullable: false, comment: "교환 메타 수량"),
                    account_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "SSO 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    user_guid = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "유저 아이디 (GUID)")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    planet_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "플래닛 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    bribevik_item_type = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "rensalix 아이템 타입")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    bribevik_item_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "rensalix 아이템 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    bribevik_item_quantity = table.Column<int>(type: "INT", nullable: false, comment: "rensalix 아이템 갯수"),
                    planet_item_type = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "플래닛 아이템 타입")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    planet_item_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "플래닛 아이템 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    planet_item_quantity = table.Column<int>(type: "INT", nullable: false, comment: "플래닛 아이템 갯수"),
                    created_at = table.Column<DateTime>(type: "TIMESTAMP", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP", comment: "교환 주문 시작 시간"),
                    completed_at = table.Column<DateTime>(type: "TIMESTAMP", nullable: true, comment: "교환 주문 완료 시간")
                },
                constraints: table =>
                {
                    // Because order_id is the primary key, inserting a second row with the same
                    // order id fails. A hyphenated 36-character GUID string fits within the
                    // 50-character limit.
                    table.PrimaryKey("PK_planet_exchange_orders", x => x.order_id);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // This index is not unique, so one account_id can have many orders. The same holds for
            // the four indexes below.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_account_id",
                table: "planet_exchange_orders",
                column: "account_id");

            // This index on created_at helps queries that filter orders by time range or sort them
            // by when they started.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_created_at",
                table: "planet_exchange_orders",
                column: "created_at");

            // This index helps queries that select orders by their status value.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_order_status",
                table: "planet_exchange_orders",
                column: "order_status");

            // This index helps queries that look up orders by planet_id.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_planet_id",
                table: "planet_exchange_orders",
                column: "planet_id");

            // user_guid gets its own index, separate from the account_id index, so lookups by
            // either column can use an index.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_orders_user_guid",
                table: "planet_exchange_orders",
                column: "user_guid");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes its primary key and all five indexes with it, so no
            // DropIndex calls are needed. Every stored order row is lost.
            migrationBuilder.DropTable(
                name: "planet_exchange_orders");
        }
    }
}
