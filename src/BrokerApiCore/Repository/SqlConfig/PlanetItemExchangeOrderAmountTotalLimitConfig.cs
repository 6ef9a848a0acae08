/*
 * Maps the daily total-amount entity to the table planet_exchange_order_amount_total_limits with
 * snake_case columns, required values and column comments stored in the database. EF Core calls
 * Configure while it builds the model.
 */
using BrokerCore.DbEntity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace BrokerApiCore.Repository.SqlConfig;

public class PlanetItemExchangeOrderAmountTotalLimitConfig: IEntityTypeConfiguration<PlanetItemExchangeOrderAmountTotalLimit>
{
    public void Configure(EntityTypeBuilder<PlanetItemExchangeOrderAmountTotalLimit> builder)
    {
        builder.ToTable("planet_exchange_order_amount_total_limits");

        builder.HasIndex(o => o.ExchangeDate);
        builder.HasIndex(o => o.ExchangeMetaId);
        builder.HasIndex(o => o.SeasonId);

        // The composite key allows one row for each exchange meta id, date and season, so a second
        // insert with the same three values is rejected. The single-column indexes above serve
        // lookups by any one of these parts.
        builder.HasKey(o => new { o.ExchangeMetaId, o.ExchangeDate, o.SeasonId});
        
        builder.Property(o => o.ExchangeMetaId)
            .HasColumnName("exchange_meta_id")
            .HasMaxLength(50)
            .IsRequired()
            .HasComment("교환 메타 아이디");
            
        builder.Property(o => o.ExchangeDate)
            .HasColumnName("exchange_date")
            .IsRequired()
            .HasComment("교환 일자");
        
        // DailyAmount is stored as a 32-bit INT, so any total written here must fit that range.
        builder.Property(o => o.DailyAmount)
            .HasColumnName("daily_amount")
            .HasColumnType("INT")
            .IsRequired()
            .HasComment("일일 교환 메타 수량 합계");

        builder.Property(o => o.SeasonId)
            .HasColumnName("season_id")
            .HasMaxLength(50)
            .IsRequired()
            .HasComment("시즌 아이디");

        // Both timestamps are required and no default value is configured here, so the code that
        // saves a row has to set them.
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
