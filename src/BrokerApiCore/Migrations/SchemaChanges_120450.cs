/*
 * Brings the two daily exchange-limit tables in line with the target model: Up drops each
 * composite primary key, renames the PascalCase columns to snake_case, turns longtext id columns
 * into varchar(50) and datetime(6) columns into TIMESTAMP with comments, then rebuilds both keys
 * with season_id added and indexes season_id and the totals table's planet_id. Down runs the same
 * steps in reverse and restores the narrower keys without season_id. Steps inside each method
 * depend on order, because later calls refer to columns by the names and types earlier calls give
 * them. The user-limits table's PlanetId column is left untouched, and the target model still maps
 * it as longtext under that name.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_120450 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both keys are dropped before any column changes, since season_id is about to join
            // the key and the key can only be rebuilt once the column types that MySQL allows in a
            // key are in place.
            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_exchange_order_amount_user_limits",
                table: "planet_exchange_order_amount_user_limits");

            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_exchange_order_amount_total_limits",
                table: "planet_exchange_order_amount_total_limits");

            // The renames must come first because every AlterColumn, AddPrimaryKey and CreateIndex
            // below names the snake_case columns; run out of order, those calls would look for
            // columns that do not exist yet.
            migrationBuilder.RenameColumn(
                name: "UpdatedAt",
                table: "planet_exchange_order_amount_user_limits",
                newName: "updated_at");

            migrationBuilder.RenameColumn(
                name: "SeasonId",
                table: "planet_exchange_order_amount_user_limits",
                newName: "season_id");

            migrationBuilder.RenameColumn(
                name: "CreatedAt",
                table: "planet_exchange_order_amount_user_limits",
                newName: "created_at");

            migrationBuilder.RenameColumn(
                name: "UpdatedAt",
                table: "planet_exchange_order_amount_total_limits",
                newName: "updated_at");

            migrationBuilder.RenameColumn(
                name: "SeasonId",
                table: "planet_exchange_order_amount_total_limits",
                newName: "season_id");

            migrationBuilder.RenameColumn(
                name: "PlanetId",
                table: "planet_exchange_order_amount_total_limits",
                newName: "planet_id");

            migrationBuilder.RenameColumn(
                name: "CreatedAt",
                table: "planet_exchange_order_amount_total_limits",
                newName: "created_at");

            // Moving from datetime(6) to TIMESTAMP with no precision drops the stored
            // microseconds, and MySQL TIMESTAMP covers a narrower range than datetime, so existing
            // values outside that range will not convert as they are.
            migrationBuilder.AlterColumn<DateTime>(
                name: "updated_at",
                table: "planet_exchange_order_amount_user_limits",
                type: "TIMESTAMP",
                nullable: false,
                comment: "업데이트 일자",
                oldClrType: typeof(DateTime),
                oldType: "datetime(6)");

            // longtext becomes varchar(50) so the column can sit in a primary key and an index;
            // MySQL rejects TEXT columns in a key unless a prefix length is given. Any stored
            // value longer than 50 characters makes this fail in strict SQL mode, or is cut to 50
            // characters otherwise.
            migrationBuilder.AlterColumn<string>(
                name: "season_id",
                table: "planet_exchange_order_amount_user_limits",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "시즌 아이디",
                oldClrType: typeof(string),
                oldType: "longtext")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<DateTime>(
                name: "created_at",
                table: "planet_exchange_order_amount_user_limits",
                type: "TIMESTAMP",
                nullable: false,
                comment: "생성 일자",
                oldClrType: typeof(DateTime),
                oldType: "datetime(6)");

            migrationBuilder.AlterColumn<DateTime>(
                name: "updated_at",
                table: "planet_exchange_order_amount_total_limits",
                type: "TIMESTAMP",
                nullable: false,
                comment: "업데이트 일자",
                oldClrType: typeof(DateTime),
                oldType: "datetime(6)");

            migrationBuilder.AlterColumn<string>(
                name: "season_id",
                table: "planet_exchange_order_amount_total_limits",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "시즌 아이디",
                oldClrType: typeof(string),
                oldType: "longtext")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // planet_id on the totals table is narrowed for the same reason, so that the index
            // created at the end of Up can be built on it.
            migrationBuilder.AlterColumn<string>(
                name: "planet_id",
                table: "planet_exchange_order_amount_total_limits",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이디",
                oldClrType: typeof(string),
                oldType: "longtext")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<DateTime>(
                name: "created_at",
                table: "planet_exchange_order_amount_total_limits",
                type: "TIMESTAMP",
                nullable: false,
                comment: "생성 일자",
                oldClrType: typeof(DateTime),
                oldType: "datetime(6)");

            // The new keys add season_id, so one row is kept per meta id, date and season (and per
            // user on the user table). For example, two totals rows for meta M on the same day,
            // one for season S1 and one for S2, are now both allowed.
            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_exchange_order_amount_user_limits",
                table: "planet_exchange_order_amount_user_limits",
                columns: new[] { "exchange_meta_id", "exchange_date", "season_id", "user_guid" });

            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_exchange_order_amount_total_limits",
                table: "planet_exchange_order_amount_total_limits",
                columns: new[] { "exchange_meta_id", "exchange_date", "season_id" });

            // These indexes cover single-column lookups by season or planet that the composite
            // keys only serve when the leading columns are also given, because season_id comes
            // third in each key.
            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_user_limits_season_id",
                table: "planet_exchange_order_amount_user_limits",
                column: "season_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_total_limits_planet_id",
                table: "planet_exchange_order_amount_total_limits",
                column: "planet_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_exchange_order_amount_total_limits_season_id",
                table: "planet_exchange_order_amount_total_limits",
                column: "season_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the keys before reverting season_id to longtext, because a longtext
            // column cannot stay in a primary key with no prefix length.
            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_exchange_order_amount_user_limits",
                table: "planet_exchange_order_amount_user_limits");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_order_amount_user_limits_season_id",
                table: "planet_exchange_order_amount_user_limits");

            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_exchange_order_amount_total_limits",
                table: "planet_exchange_order_amount_total_limits");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_order_amount_total_limits_planet_id",
                table: "planet_exchange_order_amount_total_limits");

            migrationBuilder.DropIndex(
                name: "IX_planet_exchange_order_amount_total_limits_season_id",
                table: "planet_exchange_order_amount_total_limits");

            // Renaming back to PascalCase has to come before the AlterColumn calls below, which
            // use the old names.
            migrationBuilder.RenameColumn(
                name: "updated_at",
                table: "planet_exchange_order_amount_user_limits",
                newName: "UpdatedAt");

            migrationBuilder.RenameColumn(
                name: "created_at",
                table: "planet_exchange_order_amount_user_limits",
                newName: "CreatedAt");

            migrationBuilder.RenameColumn(
                name: "season_id",
                table: "planet_exchange_order_amount_user_limits",
                newName: "SeasonId");

            migrationBuilder.RenameColumn(
                name: "updated_at",
                table: "planet_exchange_order_amount_total_limits",
                newName: "UpdatedAt");

            migrationBuilder.RenameColumn(
                name: "planet_id",
                table: "planet_exchange_order_amount_total_limits",
                newName: "PlanetId");

            migrationBuilder.RenameColumn(
                name: "created_at",
                table: "planet_exchange_order_amount_total_limits",
                newName: "CreatedAt");

            migrationBuilder.RenameColumn(
                name: "season_id",
                table: "planet_exchange_order_amount_total_limits",
                newName: "SeasonId");

            // Converting TIMESTAMP back to datetime(6) keeps the values but cannot restore the
            // fractional seconds that Up removed.
            migrationBuilder.AlterColumn<DateTime>(
                name: "UpdatedAt",
                table: "planet_exchange_order_amount_user_limits",
                type: "datetime(6)",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldComment: "업데이트 일자");

            migrationBuilder.AlterColumn<DateTime>(
                name: "CreatedAt",
                table: "planet_exchange_order_amount_user_limits",
                type: "datetime(6)",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldComment: "생성 일자");

            // Turning season_id back into longtext is only possible after its index and the
            // primary key holding it were dropped at the start of Down.
            migrationBuilder.AlterColumn<string>(
                name: "SeasonId",
                table: "planet_exchange_order_amount_user_limits",
                type: "longtext",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "시즌 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<DateTime>(
                name: "UpdatedAt",
                table: "planet_exchange_order_amount_total_limits",
                type: "datetime(6)",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldComment: "업데이트 일자");

            migrationBuilder.AlterColumn<string>(
                name: "PlanetId",
                table: "planet_exchange_order_amount_total_limits",
                type: "longtext",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AlterColumn<DateTime>(
                name: "CreatedAt",
                table: "planet_exchange_order_amount_total_limits",
                type: "datetime(6)",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldComment: "생성 일자");

            migrationBuilder.AlterColumn<string>(
                name: "SeasonId",
                table: "planet_exchange_order_amount_total_limits",
                type: "longtext",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "시즌 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");

            // The restored keys leave out season_id, so they can only be added if no two rows
            // share meta id and date (plus user on this table) while differing only in season;
            // rows like that, which Up's wider key allows, make this step fail.
            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_exchange_order_amount_user_limits",
                table: "planet_exchange_order_amount_user_limits",
                columns: new[] { "exchange_meta_id", "exchange_date", "user_guid" });

            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_exchange_order_amount_total_limits",
                table: "planet_exchange_order_amount_total_limits",
                columns: new[] { "exchange_meta_id", "exchange_date" });
        }
    }
}
