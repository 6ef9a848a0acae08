using System;
using BrokerCore.Repository.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Pomelo.EntityFrameworkCore.MySql.Metadata;

#nullable disable

namespace BrokerApiCore.Migrations
{
    [DbContext(typeof(MetaverseBrokerDbContext))]
    [Migration("20250217015116_SchemaChanges_105106")]
    partial class SchemaChanges_105106
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.2")
                .HasAnnotation("Relational:MaxIdentifierLength", 64);

            MySqlModelBuilderExtensions.AutoIncrementColumns(modelBuilder);

            modelBuilder.Entity("BrokerCore.DbEntity.PlanetInfo", b =>
                {
                    b.Property<string>("PlanetId")
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id");

                    b.Property<string>("CompanyName")
                        .IsRequired()
                        .HasColumnType("varchar(32)")
                        .HasColumnName("company_name");

                    b.Property<DateTime>("CreatedAt")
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

                    b.Property<DateTime>("UpdatedAt")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("timestamp")
                        .HasColumnName("updated_at")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP")
                        .HasComment("수정 시간");

                    b.HasKey("PlanetId");

                    b.HasIndex("CompanyName");

                    b.HasIndex("PlanetName");

                    b.HasIndex("SecretKey");

                    b.ToTable("planet_info", (string)null);
                });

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

                    b.Property<DateTime?>("CompletedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("completed_at")
                        .HasComment("사파이어 교환 주문 완료 시간");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("timestamp")
                        .HasColumnName("created_at")
                        .HasComment("사파이어 교환 주문 시작 시간");

                    b.Property<sbyte>("OrderStatus")
                        .HasColumnType("tinyint")
                        .HasColumnName("order_status")
                        .HasComment("사파이어 교환 주문 상태");

                    b.Property<string>("PlanetId")
                        .IsRequired()
                        .HasColumnType("varchar(50)")
                        .HasColumnName("planet_id")
                        .HasComment("플래닛 아이디");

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
#pragma warning restore 612, 618
        }
    }
}
