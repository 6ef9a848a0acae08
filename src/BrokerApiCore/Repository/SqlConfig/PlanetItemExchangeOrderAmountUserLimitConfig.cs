/*
 * Maps the per-user daily amount entity to planet_exchange_order_amount_user_limits. It uses the
 * same column names, lengths and comments as the total-limit mapping and adds a user_guid column.
 */
using System.Linq.Expressions;
using BrokerCore.DbEntity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace BrokerApiCore.Repository.SqlConfig;

public class PlanetItemExchangeOrderAmountUserLimitConfig: IEntityTypeConfiguration<PlanetItemExchangeOrderAmountUserLimit>
{
    public void Configure(EntityTypeBuilder<PlanetItemExchangeOrderAmountUserLimit> builder)
    {
        builder.ToTable("planet_exchange_order_amount_user_limits");
        
        builder.HasIndex(o => o.ExchangeMetaId);
        builder.HasIndex(o => o.ExchangeDate);
        builder.HasIndex(o => o.SeasonId);
        builder.HasIndex(o => o.UserGuid);
        
        // UserGuid is added to the meta id, date and season key, so each user gets one counter row
        // per exchange meta, day and season. The total-limit table keeps a single row for that
        // combination across all users.
        builder.HasKey(o => new { o.ExchangeMetaId, o.ExchangeDate, o.SeasonId, o.UserGuid});
        
        builder.Property(o => o.ExchangeMetaId)
            .HasColumnName("exchange_meta_id")
            .HasMaxLength(50)
            .IsRequired()
            .HasComment("교환 메타 아이디");

        builder.Property(o => o.ExchangeDate)
            .HasColumnName("exchange_date")
            .IsRequired()
            .HasComment("교환 일자");

        
        // Like the id columns, UserGuid is capped at 50 characters and is required.
        builder.Property(o => o.UserGuid)
            .HasColumnName("user_guid")
            .HasMaxLength(50)
            .IsRequired()
            .HasComment("유저 아이디 (GUID)");
        
        // The per-user amount is also stored as INT, matching the daily_amount column of the total
        // table.
        builder.Property(o => o.DailyAmount)
            .HasColumnName("daily_amount")
            .HasColumnType("INT")
            .IsRequired()
            .HasComment("사용자별 일일 교환 메타 수량");
        
        builder.Property(o => o.SeasonId)
            .HasColumnName("season_id")
            .HasMaxLength(50)
            .IsRequired()
            .HasComment("시즌 아이디");


        builder.Property(o=>o.CreatedAt)
            .HasColumnName("created_at")
            .HasColumnType("TIMESTAMP")
            .IsRequired()
            .HasComment("생성 일자");
        
        builder.Property(o=>o.UpdatedAt)
            .HasColumnName("updated_at")
            .HasColumnType("TIMESTAMP")
            .IsRequired()
            .HasComment("업데이트 일자");
    }
}
