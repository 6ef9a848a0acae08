using BrokerCore.DbEntity;
using Microsoft.EntityFrameworkCore;

namespace BrokerCore.Repository.Context;

/// <summary>
/// Read-only view of the sign-in service's account table (database sso, table account). The
/// table belongs to that service, so this context has no migrations.
/// </summary>
public class SsoAccountDbContext : DbContext
{
    public DbSet<SsoAccountInfo> SsoAccountInfos { get; set; }

    public SsoAccountDbContext(DbContextOptions<SsoAccountDbContext> options)
        : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<SsoAccountInfo>(b =>
        {
            b.ToTable("account");
            b.Property(o => o.Id).HasColumnName("id");
            b.Property(o => o.Email).HasColumnName("email");
            b.Property(o => o.AccessToken).HasColumnName("access_token");
            b.Property(o => o.AccessTokenIgm).HasColumnName("access_token_igm");
        });
    }
}
