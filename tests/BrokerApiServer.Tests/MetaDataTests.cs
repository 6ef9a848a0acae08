/*
 * Tests BrokerApiMetaLoader against the meta folder copied to the test output. The cases are a
 * full load with repeated loads and version lookup, a missing folder that fails and leaves no
 * table, and a policy file with an unknown currency name that still loads.
 */
using MetaAssets;

namespace BrokerApiServer.Tests;

public class MetaDataTests
{
    private static readonly string m_shipped_path = Path.Combine(AppContext.BaseDirectory, "resource/meta");

    [Fact]
    public void shippedMetaLoadsAndBecomesTheDefaultOnce()
    {
        using var loader = new BrokerApiMetaLoader();
        Assert.True(loader.load(m_shipped_path).isSuccess());
        var first = loader.getMetaTable();
        Assert.NotNull(first);
        Assert.Contains("currency_sapphire_emerald", first.PlanetItemExchangePolicyMetaTable.PlanetItemExchangePolicyDataListbyID.Keys);
        Assert.True(first.ProductMetaTable.ProductMetaDataListbyId.ContainsKey(70000));

        // A second load has another version name and becomes the default; a known version stays.
        Assert.True(loader.load(m_shipped_path).isSuccess());
        // The second load becomes the default, yet getMetaTable with the first table's version
        // still returns that exact first instance.
        Assert.NotSame(first, loader.getMetaTable());
        Assert.Same(first, loader.getMetaTable(first.Version));
    }

    [Fact]
    public void missingFolderFailsWithMetaFileReadException()
    {
        using var loader = new BrokerApiMetaLoader();
        var result = loader.load(Path.Combine(m_shipped_path, "absent"));
        Assert.Equal(ServerErrorCode.MetaFileReadException, result.ErrorCode);
        // A failed first load leaves no default table, so getMetaTable returns null.
        Assert.Null(loader.getMetaTable());
    }

    [Fact]
    public void badPolicyRowIsLoggedAndDoesNotFailTheLoad()
    {
        // Copies the shipped files into a fresh temp folder so the edit below never touches them.
        var path = Directory.CreateTempSubdirectory().FullName;
        foreach (var file in Directory.GetFiles(m_shipped_path))
        {
            File.Copy(file, Path.Combine(path, Path.GetFileName(file)));
        }
        var policy_file = Path.Combine(path, MetaTable.PlanetItemExchangePolicyFileName);
        // Swaps every quoted "Currency" for "Gem". convertToEnum maps that name to None, as
        // RuleTests shows, yet the load must still succeed.
        File.WriteAllText(policy_file, File.ReadAllText(policy_file).Replace("\"Currency\"", "\"Gem\""));

        using var loader = new BrokerApiMetaLoader();
        Assert.True(loader.load(path).isSuccess());
        Assert.NotNull(loader.getMetaTable());
    }
}
