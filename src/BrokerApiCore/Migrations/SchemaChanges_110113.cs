/*
 * Adds two MySQL tables that store a daily exchange amount per exchange meta id: one summed over
 * all users, one split per user GUID. Up creates both tables with utf8mb4 text columns and
 * composite primary keys, then adds single-column indexes. The indexes come after the tables
 * because each CreateIndex names a table that must already exist. Down removes both tables, and
 * their indexes go with them.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_110113 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // PlanetId and SeasonId are longtext with no index, unlike the varchar(50) columns
            // in the order tables. Filtering these tables by planet or season therefore scans
            // rows.
            migrationBuilder.CreateTable(
                name: "planet_exchange_order_amount_total_limits",
                columns: table => new
                {
                    exchange_meta_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "교환 메타 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    exchange_date = table.Column<DateOnly>(type: "date", nullable: false, comment: "교환 일자"),
                    PlanetId = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SeasonId = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    daily_amount = table.Column<int>(type: "INT", nullable: false, comment: "일일 교환 메타 수량 합계"),
                    CreatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false)
                },
                constraints: table =>
                {
                    // One row per exchange meta id and date. For example, meta id "M1" on two
                    // different dates gives two rows, but a second insert of "M1" with the same
                    // date fails as a duplicate key, so code that adds to daily_amount has to
                    // update the existing row.
                    table.PrimaryKey("PK_planet_exchange_order_amount_total_limits", x => new { x.exchange_meta_id, x.exchange_date });
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.CreateTable(
                name: "planet_exchange_order_amount_user_limits",
                columns: table => new
                {
                    exchange_meta_id = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "교환 메타 아이디")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    exchange_date = table.Column<DateOnly>(type: "date", nullable: false, comment: "교환 일자"),
                    user_guid = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: false, comment: "유저 아이디 (GUID)")
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PlanetId = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SeasonId = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    daily_amount = table.Column<int>(type: "INT", nullable: false, comment: "사용자별 일일 교환 메타 수량"),
                    CreatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false)
                },
                constraints: table =>
                {
                    // Adding user_guid to the key keeps one row per user, meta id and date, so two
                    // users exchanging the same meta on the same day each get their own
                    // daily_amount.
                    table.PrimaryKey("PK_planet_exchange_order_amount_user_limits", x => new { x.exchange_meta_id, x.exchange_date, x.user_guid });
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // The primary key starts with exchange_meta_id, so a lookup by date alone cannot seek
            // on it; this index serves queries that filter only on exchange_date.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_total_limits_exchange_date",
                table: "planet_exchange_order_amount_total_limits",
                column: "exchange_date");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_total_limits_exchange_meta_id",
                table: "planet_exchange_order_amount_total_limits",
                column: "exchange_meta_id");

            // Date-only filters on the per-user table need their own index, for the same reason as
            // on the totals table.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_user_limits_exchange_date",
                table: "planet_exchange_order_amount_user_limits",
                column: "exchange_date");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_user_limits_exchange_meta_id",
                table: "planet_exchange_order_amount_user_limits",
                column: "exchange_meta_id");

            // user_guid is last in the key, so finding all rows for one user across meta ids and
            // dates depends on this index.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_user_limits_user_guid",
                table: "planet_exchange_order_amount_user_limits",
                column: "user_guid");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No foreign key joins these two tables, so the drop order does not matter. Dropping a
            // table removes its indexes and every stored daily amount, so a rollback loses that
            // data.
            migrationBuilder.DropTable(
                name: "planet_exchange_order_amount_total_limits");

            migrationBuilder.DropTable(
                name: "planet_exchange_order_amount_user_limits");
        }
    }
}
