/*
 * Moves the planet item exchange order table to the snake_case name planet_item_exchange_order and
 * gives it the six single-column indexes that the target model declares. Up drops the primary key,
 * renames the table, re-adds the key on order_id under a name built from the new table name, and
 * then creates the indexes. Down undoes the same steps in reverse order. Column names do not
 * change, since both directions key on order_id.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BrokerApiCore.Migrations
{
    /// <inheritdoc />
    public partial class SchemaChanges_153518 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key is removed before the rename so that it can be recreated afterwards as
            // PK_planet_item_exchange_order, matching the table it belongs to.
            migrationBuilder.DropPrimaryKey(
                name: "PK_PlanetItemExchangeOrders",
                table: "PlanetItemExchangeOrders");

            migrationBuilder.RenameTable(
                name: "PlanetItemExchangeOrders",
                newName: "planet_item_exchange_order");

            migrationBuilder.AddPrimaryKey(
                name: "PK_planet_item_exchange_order",
                table: "planet_item_exchange_order",
                column: "order_id");

            // Each index covers one column named by the model's HasIndex calls: account_id,
            // created_at, order_status, planet_id, season_id and user_guid. They follow the
            // IX_table_column naming pattern, so Down can drop them by name.
            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_account_id",
                table: "planet_item_exchange_order",
                column: "account_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_created_at",
                table: "planet_item_exchange_order",
                column: "created_at");

            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_order_status",
                table: "planet_item_exchange_order",
                column: "order_status");

            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_planet_id",
                table: "planet_item_exchange_order",
                column: "planet_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_season_id",
                table: "planet_item_exchange_order",
                column: "season_id");

            migrationBuilder.CreateIndex(
                name: "IX_planet_item_exchange_order_user_guid",
                table: "planet_item_exchange_order",
                column: "user_guid");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key and every index that Up created are removed while the table still has its
            // new name, because these calls find them by table and name.
            migrationBuilder.DropPrimaryKey(
                name: "PK_planet_item_exchange_order",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_account_id",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_created_at",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_order_status",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_planet_id",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_season_id",
                table: "planet_item_exchange_order");

            migrationBuilder.DropIndex(
                name: "IX_planet_item_exchange_order_user_guid",
                table: "planet_item_exchange_order");

            migrationBuilder.RenameTable(
                name: "planet_item_exchange_order",
                newName: "PlanetItemExchangeOrders");

            // The rename leaves the table without a primary key, so the old key on order_id is
            // restored to return the table to its state before Up.
            migrationBuilder.AddPrimaryKey(
                name: "PK_PlanetItemExchangeOrders",
                table: "PlanetItemExchangeOrders",
                column: "order_id");
        }
    }
}
