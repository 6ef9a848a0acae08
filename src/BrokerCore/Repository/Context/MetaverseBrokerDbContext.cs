/*
 * Maps the broker's tables for Entity Framework Core on a MySQL-compatible server. The two
 * exchange-limit entities and the item exchange order are set up by their own configuration
 * classes. PlanetInfo and SapphireExchangeOrder are mapped inline, each with explicit snake_case
 * column names, column types and secondary indexes. Program registers the context as scoped with
 * the "MetaverseBroker" connection string and applies its migrations at start. Any change to a
 * mapping here therefore needs a matching migration.
 */
using BrokerApiCore.Repository.SqlConfig;
using BrokerCore.DbEntity;
using Microsoft.EntityFrameworkCore;

namespace BrokerCore.Repository.Context;

/// <summary>
/// The broker's own database (metaverse_broker). The model must stay equal to the migrations'
/// snapshot (src/BrokerApiCore/Migrations), which the program applies at start.
/// </summary>
public class MetaverseBrokerDbContext : DbContext
{
    /// <summary>
    /// One set per table. Queries and saves made through the same context instance share its change
    /// tracking.
    /// </summary>
    public DbSet<PlanetInfo> PlanetInfos { get; set; }
    public DbSet<PlanetItemExchangeOrder> PlanetItemExchangeOrders { get; set; }
    public DbSet<PlanetItemExchangeOrderAmountTotalLimit> PlanetItemExchangeOrderAmountTotalLimits { get; set; }
    public DbSet<PlanetItemExchangeOrderAmountUserLimit> PlanetItemExchangeOrderAmountUserLimits { get; set; }
    public DbSet<SapphireExchangeOrder> SapphireExchangeOrders { get; set; }

    /// <summary>
    /// The options come from AddDbContext in Program, which supplies the connection string and the
    /// MariaDB server version.
    /// </summary>
    public MetaverseBrokerDbContext(DbContextOptions<MetaverseBrokerDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // These configuration classes hold the mappings for the item exchange orders and their
        // total and per-user limit tables.
        modelBuilder.ApplyConfiguration(new PlanetExchangeOrderConfig());
        modelBuilder.ApplyConfiguration(new PlanetItemExchangeOrderAmountTotalLimitConfig());
        modelBuilder.ApplyConfiguration(new PlanetItemExchangeOrderAmountUserLimitConfig());

        modelBuilder.Entity<PlanetInfo>(b =>
        {
            b.ToTable("planet_info");
            // The planet id itself is the primary key, so no two planet rows can share one.
            b.HasKey(o => o.PlanetId);
            b.HasIndex(o => o.CompanyName);
            b.HasIndex(o => o.PlanetName);
            // Plain HasIndex creates a non-unique index, so two planets may hold the same secret
            // key, name or company.
            b.HasIndex(o => o.SecretKey);

            b.Property(o => o.PlanetId).HasColumnName("planet_id").HasColumnType("varchar(50)");
            // IsRequired makes the column NOT NULL. The varchar length caps the name at 32
            // characters.
            b.Property(o => o.PlanetName).HasColumnName("planet_name").HasColumnType("varchar(32)").IsRequired();
            b.Property(o => o.CompanyName).HasColumnName("company_name").HasColumnType("varchar(32)").IsRequired();
            b.Property(o => o.SecretKey).HasColumnName("secret_key").HasColumnType("varchar(50)").IsRequired();
            // ServerType is stored in a varchar column of up to 50 characters.
            b.Property(o => o.ServerType).HasColumnName("server_type").HasColumnType("varchar(50)").IsRequired();
            b.Property(o => o.Description).HasColumnName("description").HasColumnType("varchar(255)").IsRequired();
            // Both times are filled by the database; updated_at also on every row change.
            b.Property(o => o.CreatedAt).HasColumnName("created_at").HasColumnType("timestamp")
                .HasDefaultValueSql("CURRENT_TIMESTAMP").HasComment("생성 시간");
            // The ON UPDATE clause is MySQL/MariaDB syntax: the server rewrites updated_at
            // whenever the row changes, without EF setting it.
            b.Property(o => o.UpdatedAt).HasColumnName("updated_at").HasColumnType("timestamp")
                .HasDefaultValueSql("CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP").HasComment("수정 시간");
        });

        modelBuilder.Entity<SapphireExchangeOrder>(b =>
        {
            b.ToTable("sapphire_exchange_order");
            // The order id is the key, a string of up to 60 characters.
            b.HasKey(o => o.OrderId);
            // The five indexes are non-unique, so many orders may share an account, a status, a
            // planet, a user or a creation time.
            b.HasIndex(o => o.AccountId);
            b.HasIndex(o => o.CreatedAt);
            b.HasIndex(o => o.OrderStatus);
            b.HasIndex(o => o.PlanetId);
            b.HasIndex(o => o.UserGuid);

            b.Property(o => o.OrderId).HasColumnName("order_id").HasColumnType("varchar(60)")
                .HasComment("사파이어 교환 주문 아이디 guid");
            // An unsigned bigint column cannot hold a negative account id.
            b.Property(o => o.AccountId).HasColumnName("account_id").HasColumnType("bigint unsigned")
                .HasComment("sso 계정 아이디");
            // Stored as its number in a tinyint, unlike the item exchange order's status name.
            b.Property(o => o.OrderStatus).HasColumnName("order_status").HasColumnType("tinyint")
                .HasConversion<sbyte>().HasComment("사파이어 교환 주문 상태");
            // User guid and planet id are NOT NULL strings of up to 50 characters, the same width
            // as planet_info's key.
            b.Property(o => o.UserGuid).HasColumnName("user_guid").HasColumnType("varchar(50)").IsRequired()
                .HasComment("유저 아이디");
            b.Property(o => o.PlanetId).HasColumnName("planet_id").HasColumnType("varchar(50)").IsRequired()
                .HasComment("플래닛 아이디");
            // The table keeps whole-number decimals; the entity keeps longs.
            b.Property(o => o.SapphireReducedDelta).HasColumnName("sapphire_reduced_amount").HasColumnType("decimal(20, 0)")
                .HasConversion<decimal>().HasComment("사파이어 차감 수량");
            // decimal(20, 0) holds 20 digits and a long holds at most 19
            // (9,223,372,036,854,775,807), so every long fits and converts back unchanged.
            b.Property(o => o.PlanetMoneyIncDelta).HasColumnName("planet_money_amount").HasColumnType("decimal(20, 0)")
                .HasConversion<decimal>().HasComment("플래닛에서 발급한 재화 수량");
            // Unlike planet_info, these times have no database default, so they are stored as the
            // entity carries them when the order is saved.
            b.Property(o => o.CreatedAt).HasColumnName("created_at").HasColumnType("timestamp")
                .HasComment("사파이어 교환 주문 시작 시간");
            b.Property(o => o.CompletedAt).HasColumnName("completed_at").HasColumnType("timestamp")
                .HasComment("사파이어 교환 주문 완료 시간");
        });
    }
}
