/*
 * Creates the MySQL schema for two tables. One is keyed by planet id and holds planet name,
 * company, key, server type and description. The other is keyed by order id and records exchanges
 * between a reduced sapphire amount and a planet-issued amount, per account, user and planet. Up
 * sets the database character set, creates both tables with utf8mb4 string columns, then adds
 * single-column secondary indexes, and Down removes the two tables. Each index needs its table to
 * exist, so the CreateTable calls must run before the CreateIndex calls.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Pomelo.EntityFrameworkCore.MySql.Metadata;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_105106 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Sets utf8mb4 as the database default, so tables and string columns created
            // afterwards share one character set that can store four-byte characters.
            migrationBuilder.AlterDatabase()
                .Annotation("MySql:CharSet", "utf8mb4");

            // Both timestamp columns get server-side defaults, so inserts may leave them out.
            // MySQL also refreshes updated_at on every row update through the ON UPDATE clause.
            migrationBuilder.CreateTable(
                name: "planet_info",
                columns: table => new
                {
                    planet_id = table.Column<string>(type: "varchar(50)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    planet_name = table.Column<string>(type: "varchar(32)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    company_name = table.Column<string>(type: "varchar(32)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    secret_key = table.Column<string>(type: "varchar(50)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    server_type = table.Column<string>(type: "varchar(50)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    description = table.Column<string>(type: "varchar(255)", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    created_at = table.Column<DateTime>(type: "timestamp", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP", comment: "생성 시간"),
                    updated_at = table.Column<DateTime>(type: "timestamp", nullable: false, defaultValueSql: "CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP", comment: "수정 시간")
                },
                constraints: table =>
                {
                    // The string planet_id is the primary key, so the application must supply it
                    // and each value must be unique.
                    table.PrimaryKey("PK_planet_info", x => x.planet_id);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // decimal(20,0) stores whole numbers of up to 20 digits, which covers the full
            // unsigned 64-bit range (18446744073709551615 has 20 digits). account_id uses bigint
            // unsigned to match ulong, and order_status is a signed tinyint limited to -128 to
            // 127. created_at has no default here, so each insert must set it, while completed_at
            // may stay null.
            migrationBuilder.CreateTable(
                name: "sapphire_exchange_order",
                columns: table => new
                {
                    order_id = table.Column<string>(type: "varchar(50)", nullable: false, comment: "사파이어 교환 주문 아이디 guid")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    account_id = table.Column<ulong>(type: "bigint unsigned", nullable: false, comment: "sso 계정 아이디"),
                    order_status = table.Column<sbyte>(type: "tinyint", nullable: false, comment: "사파이어 교환 주문 상태"),
                    user_guid = table.Column<string>(type: "varchar(50)", nullable: false, comment: "유저 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    planet_id = table.Column<string>(type: "varchar(50)", nullable: false, comment: "플래닛 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    sapphire_reduced_amount = table.Column<decimal>(type: "decimal(20,0)", nullable: false, comment: "사파이어 차감 수량"),
                    planet_money_amount = table.Column<decimal>(type: "decimal(20,0)", nullable: false, comment: "플래닛에서 발급한 재화 수량"),
                    created_at = table.Column<DateTime>(type: "timestamp", nullable: false, comment: "사파이어 교환 주문 시작 시간"),
                    completed_at = table.Column<DateTime>(type: "timestamp", nullable: true, comment: "사파이어 교환 주문 완료 시간")
                },
                constraints: table =>
                {
                    // order_id is the only key, so inserting an order whose id already exists
                    // fails rather than overwriting the row.
                    table.PrimaryKey("PK_sapphire_exchange_order", x => x.order_id);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // None of these indexes is unique, so two rows may share a company name, planet name
            // or key value; the indexes only speed lookups by that column.
            migrationBuilder.CreateIndex(
                name: "IX_planet_info_company_name",
                table: "planet_info",
                column: "company_name");

            migrationBuilder.CreateIndex(
                name: "IX_planet_info_planet_name",
                table: "planet_info",
                column: "planet_name");

            migrationBuilder.CreateIndex(
                name: "IX_planet_info_secret_key",
                table: "planet_info",
                column: "secret_key");

            // These indexes support lookups of orders by account, start time, status, planet and
            // user, and none enforces uniqueness.
            migrationBuilder.CreateIndex(
                name: "IX_sapphire_exchange_order_account_id",
                table: "sapphire_exchange_order",
                column: "account_id");

            migrationBuilder.CreateIndex(
                name: "IX_sapphire_exchange_order_created_at",
                table: "sapphire_exchange_order",
                column: "created_at");

            migrationBuilder.CreateIndex(
                name: "IX_sapphire_exchange_order_order_status",
                table: "sapphire_exchange_order",
                column: "order_status");

            migrationBuilder.CreateIndex(
                name: "IX_sapphire_exchange_order_planet_id",
                table: "sapphire_exchange_order",
                column: "planet_id");

            migrationBuilder.CreateIndex(
                name: "IX_sapphire_exchange_order_user_guid",
                table: "sapphire_exchange_order",
                column: "user_guid");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also removes its indexes, so Down needs no DropIndex calls. Neither
            // table references the other through a foreign key, so the drop order does not matter.
            migrationBuilder.DropTable(
                name: "planet_info");

            migrationBuilder.DropTable(
                name: "sapphire_exchange_order");
        }
    }
}
