/*
 * Plain unit tests, with no fixture, for the Guard helpers, PaginatedList paging arithmetic in
 * both repositories, and the meta loader's enum name conversion.
 */
using BrokerCore.Common;
using BrokerCore.Repository;

namespace BrokerApiServer.Tests;

public class RuleTests
{
    [Fact]
    public void guardResultFailKeepsOrReplacesTheCode()
    {
        var failed = new Result();
        failed.setFail(ServerErrorCode.DbFindFail, "detail");
        // A successful Result never throws, even when a replacement code and message are passed.
        Guard.Against.resultFail(new Result());
        Guard.Against.resultFail(new Result(), ServerErrorCode.PlanetNotFound, "unused");

        // Without a replacement code, the exception carries the very same Result instance.
        Assert.Same(failed, Assert.Throws<ResultFailException>(() => Guard.Against.resultFail(failed)).Result);
        // With a code, the exception's Result holds the new code and its Message is the given
        // text.
        var replaced = Assert.Throws<ResultFailException>(() => Guard.Against.resultFail(failed, ServerErrorCode.PlanetNotFound, "planet"));
        Assert.Equal((ServerErrorCode.PlanetNotFound, "planet"), (replaced.Result.ErrorCode, replaced.Message));
    }

    [Fact]
    public void guardConditionsThrowTheirCode()
    {
        Guard.Against.isNull(new object(), ServerErrorCode.NotFoundEntity, "");
        Guard.Against.isFalse(true, ServerErrorCode.ArgumentException, "");
        Guard.Against.isTrue(false, ServerErrorCode.ArgumentException, "");
        Guard.Against.isNullOrEmptyOrWhiteSpace("x", ServerErrorCode.FailToParseJwt, "");

        // ApiException exposes ErrorCode as an int, so the enum is cast before comparing.
        Assert.Equal((int)ServerErrorCode.NotFoundEntity, Assert.Throws<ApiException>(() => Guard.Against.isNull(null!, ServerErrorCode.NotFoundEntity, "")).ErrorCode);
        Assert.Equal((int)ServerErrorCode.JwtExpired, Assert.Throws<ApiException>(() => Guard.Against.isFalse(false, ServerErrorCode.JwtExpired, "")).ErrorCode);
        Assert.Equal((int)ServerErrorCode.DailyUserAmountLimitExceeded, Assert.Throws<ApiException>(() => Guard.Against.isTrue(true, ServerErrorCode.DailyUserAmountLimitExceeded, "")).ErrorCode);
        // Null, empty and whitespace-only strings all throw.
        foreach (var blank in new[] { null, "", "  " })
        {
            Assert.Throws<ApiException>(() => Guard.Against.isNullOrEmptyOrWhiteSpace(blank, ServerErrorCode.FailToParseJwt, ""));
        }
    }

    /// <summary>
    /// Worked rows: 45 rows at size 20 give 3 pages (45/20 = 2.25, rounded up). Page 1 has only a
    /// next page and page 3 has only a previous one. 40 rows give exactly 2 pages. No rows, or a
    /// page size of 0, give 0 pages and no exception.
    /// </summary>
    [Theory]
    [InlineData(45, 1, 20, 3, false, true)]
    [InlineData(45, 3, 20, 3, true, false)]
    [InlineData(40, 2, 20, 2, true, false)]
    [InlineData(0, 1, 20, 0, false, false)]
    [InlineData(5, 1, 0, 0, false, false)]
    public void paginatedListPageArithmetic(int count, int pageIndex, int pageSize, int totalPages, bool hasPrevious, bool hasNext)
    {
        var page = new PlanetItemExchangeOrderRepo.PaginatedList<int>([], count, pageIndex, pageSize);
        Assert.Equal((totalPages, hasPrevious, hasNext), (page.TotalPages, page.HasPreviousPage, page.HasNextPage));
        // Both repositories' PaginatedList classes must agree on every row.
        var sapphire_page = new SapphireExchangeOrderRepo.PaginatedList<int>([], count, pageIndex, pageSize);
        Assert.Equal((totalPages, hasPrevious, hasNext), (sapphire_page.TotalPages, sapphire_page.HasPreviousPage, sapphire_page.HasNextPage));
    }

    /// <summary>
    /// "SAP_PHIRE" still maps to Sapphire, so case and underscores are ignored. Unknown or empty
    /// names return the given fallback.
    /// </summary>
    [Theory]
    [InlineData("Sapphire", CurrencyType.Sapphire)]
    [InlineData("SAP_PHIRE", CurrencyType.Sapphire)]
    [InlineData("Gem", CurrencyType.None)]
    [InlineData("", CurrencyType.None)]
    public void metaLoaderEnumConversionIgnoresCaseAndUnderscores(string name, CurrencyType expected)
    {
        Assert.Equal(expected, BrokerApiMetaLoader.convertToEnum(name, CurrencyType.None));
    }
}
