/*
 * Adds a required nickname column to the planet_item_exchange_order table at column order 9 and
 * moves the later columns one step along to make room. Up shifts the planet item columns and the
 * two timestamps from 12–16 to 13–17, then the bribevik columns from 9–11 to 10–12, and finally
 * adds nickname in the freed slot 9. Down drops nickname and returns every moved column to its
 * previous order. In each AlterColumn the type, length, nullability, comment and character set are
 * the same on the new and old side, so only the Relational:ColumnOrder annotation changes, and
 * each Annotation in Up is the OldAnnotation in Down.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_164908 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // planet_item_type moves from 12 to 13. Before this migration the tail of the table
            // was type 12, id 13, quantity 14, created_at 15, completed_at 16. Each of these moves
            // up by one, so the five keep their relative order. The UTF-8 charset annotation
            // appears on both sides so the column's character set is kept.
            migrationBuilder.AlterColumn<string>(
                name: "planet_item_type",
                table: "planet_item_exchange_order",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 13)
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 12);

            // planet_item_quantity moves from 14 to 15, which keeps it after planet_item_id. As an
            // INT column it has no charset annotation, only the order pair.
            migrationBuilder.AlterColumn<int>(
                name: "planet_item_quantity",
                table: "planet_item_exchange_order",
                type: "INT",
                nullable: false,
                comment: "플래닛 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "플래닛 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 15)
                .OldAnnotation("Relational:ColumnOrder", 14);

            // planet_item_id moves from 13 to 14, between planet_item_type at 13 and
            // planet_item_quantity at 15. Type, length and comment are repeated unchanged so that
            // only the position differs.
            migrationBuilder.AlterColumn<string>(
                name: "planet_item_id",
                table: "planet_item_exchange_order",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "플래닛 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "플래닛 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 14)
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 13);

            // created_at moves from 15 to 16. Its CURRENT_TIMESTAMP default is given both as the
            // new defaultValueSql and as oldDefaultValueSql, so the column keeps its database-side
            // default. Restating only the order would not be enough, because the alteration
            // describes the full column.
            migrationBuilder.AlterColumn<DateTime>(
                name: "created_at",
                table: "planet_item_exchange_order",
                type: "TIMESTAMP",
                nullable: false,
                defaultValueSql: "CURRENT_TIMESTAMP",
                comment: "교환 주문 시작 시간",
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldDefaultValueSql: "CURRENT_TIMESTAMP",
                oldComment: "교환 주문 시작 시간")
                .Annotation("Relational:ColumnOrder", 16)
                .OldAnnotation("Relational:ColumnOrder", 15);

            // completed_at moves from 16 to 17 and stays the last column in the order. Both
            // nullable and oldNullable are true, so rows without a completion time remain valid,
            // and no default is set.
            migrationBuilder.AlterColumn<DateTime>(
                name: "completed_at",
                table: "planet_item_exchange_order",
                type: "TIMESTAMP",
                nullable: true,
                comment: "교환 주문 완료 시간",
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldNullable: true,
                oldComment: "교환 주문 완료 시간")
                .Annotation("Relational:ColumnOrder", 17)
                .OldAnnotation("Relational:ColumnOrder", 16);

            // The bribevik fields shift to 10, 11, 12 in the order type, id, quantity, one step
            // after nickname at 9. This keeps the sequence they had before.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_type",
                table: "planet_item_exchange_order",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 타입",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 타입")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 10)
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 9);

            // The quantity moves from 11 to 12, after bribevik_item_id.
            migrationBuilder.AlterColumn<int>(
                name: "bribevik_item_quantity",
                table: "planet_item_exchange_order",
                type: "INT",
                nullable: false,
                comment: "칼리버스 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "칼리버스 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 12)
                .OldAnnotation("Relational:ColumnOrder", 11);

            // The id moves from 10 to 11, between the bribevik type and quantity.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_id",
                table: "planet_item_exchange_order",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                comment: "칼리버스 아이템 아이디",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldMaxLength: 50,
                oldComment: "칼리버스 아이템 아이디")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 11)
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 10);

            // nickname is added only after the bribevik type has left order 9, so no two columns
            // claim slot 9 in the model at the end of Up. The column is NOT NULL with a default of
            // an empty string, so rows that already exist receive "" instead of failing the
            // constraint. New rows can hold up to 50 utf8mb4 characters.
            migrationBuilder.AddColumn<string>(
                name: "nickname",
                table: "planet_item_exchange_order",
                type: "varchar(50)",
                maxLength: 50,
                nullable: false,
                defaultValue: "",
                comment: "유저 닉네임")
                .Annotation("MySql:CharSet", "utf8mb4")
                .Annotation("Relational:ColumnOrder", 9);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The nickname column is dropped before any renumbering so that order 9 is free again
            // when bribevik_item_type is moved back to it.
            migrationBuilder.DropColumn(
                name: "nickname",
                table: "planet_item_exchange_order");

            // planet_item_type returns from 13 to 12. The planet and timestamp columns are handled
            // in the same sequence as in Up, with each new and old order value swapped.
            migrationBuilder.AlterColumn<string>(
                name: "planet_item_type",
                table: "planet_item_exchange_order",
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
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 13);

            // planet_item_quantity goes back from 15 to 14, which keeps it after planet_item_id
            // once that column returns to 13.
            migrationBuilder.AlterColumn<int>(
                name: "planet_item_quantity",
                table: "planet_item_exchange_order",
                type: "INT",
                nullable: false,
                comment: "플래닛 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "플래닛 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 14)
                .OldAnnotation("Relational:ColumnOrder", 15);

            // planet_item_id goes back from 14 to 13. After this step the planet group reads type
            // 12, id 13, quantity 14 again.
            migrationBuilder.AlterColumn<string>(
                name: "planet_item_id",
                table: "planet_item_exchange_order",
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
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 14);

            // created_at returns from 16 to 15. The CURRENT_TIMESTAMP default is repeated on both
            // sides here as well, so reverting the position does not remove the default.
            migrationBuilder.AlterColumn<DateTime>(
                name: "created_at",
                table: "planet_item_exchange_order",
                type: "TIMESTAMP",
                nullable: false,
                defaultValueSql: "CURRENT_TIMESTAMP",
                comment: "교환 주문 시작 시간",
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldDefaultValueSql: "CURRENT_TIMESTAMP",
                oldComment: "교환 주문 시작 시간")
                .Annotation("Relational:ColumnOrder", 15)
                .OldAnnotation("Relational:ColumnOrder", 16);

            // completed_at returns from 17 to 16 and stays nullable. The highest order in the
            // table is then 16 again, matching the state before nickname was added.
            migrationBuilder.AlterColumn<DateTime>(
                name: "completed_at",
                table: "planet_item_exchange_order",
                type: "TIMESTAMP",
                nullable: true,
                comment: "교환 주문 완료 시간",
                oldClrType: typeof(DateTime),
                oldType: "TIMESTAMP",
                oldNullable: true,
                oldComment: "교환 주문 완료 시간")
                .Annotation("Relational:ColumnOrder", 16)
                .OldAnnotation("Relational:ColumnOrder", 17);

            // This returns the bribevik type to 9, the slot nickname used to hold.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_type",
                table: "planet_item_exchange_order",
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
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 10);

            // This restores order 11 for the bribevik quantity.
            migrationBuilder.AlterColumn<int>(
                name: "bribevik_item_quantity",
                table: "planet_item_exchange_order",
                type: "INT",
                nullable: false,
                comment: "칼리버스 아이템 갯수",
                oldClrType: typeof(int),
                oldType: "INT",
                oldComment: "칼리버스 아이템 갯수")
                .Annotation("Relational:ColumnOrder", 11)
                .OldAnnotation("Relational:ColumnOrder", 12);

            // This restores order 10 for the bribevik id, which completes the original sequence.
            migrationBuilder.AlterColumn<string>(
                name: "bribevik_item_id",
                table: "planet_item_exchange_order",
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
                .OldAnnotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("Relational:ColumnOrder", 11);
        }
    }
}
