/*
 * Widens the order_id column of sapphire_exchange_order from 50 to 60 characters when applied and
 * narrows it back when rolled back, keeping its comment and utf8mb4 charset unchanged both ways.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_124658 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old type, comment and charset describe the current column; the comment and
            // charset are restated because an altered MySQL column takes its whole definition
            // anew.
            migrationBuilder.AlterColumn<string>(
                name: "order_id",
                table: "sapphire_exchange_order",
                type: "varchar(60)",
                oldClrType: typeof(string),
                oldType: "varchar(50)",
                oldComment: "사파이어 교환 주문 아이디 guid",
                comment: "사파이어 교환 주문 아이디 guid")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Narrowing back to 50 characters needs every stored order_id to fit; a longer value
            // is rejected or cut, depending on the server's SQL mode.
            migrationBuilder.AlterColumn<string>(
                name: "order_id",
                table: "sapphire_exchange_order",
                type: "varchar(50)",
                oldClrType: typeof(string),
                oldType: "varchar(60)",
                oldComment: "사파이어 교환 주문 아이디 guid",
                comment: "사파이어 교환 주문 아이디 guid")
                .Annotation("MySql:CharSet", "utf8mb4")
                .OldAnnotation("MySql:CharSet", "utf8mb4");
        }
    }
}
