/*
 * Wraps one MetaTable and gives read-only access to its product, exchange policy, system mail,
 * item and text string tables, plus a Version label used as the loader's dictionary key.
 */
using MetaAssets;


public class BrokerMetaTable
{
    public string Version { get; private set; } = null;
    
    public ProductMetaTable ProductMetaTable => this.m_meta_table.ProductMetaTable;
    public PlanetItemExchangePolicyMetaTable PlanetItemExchangePolicyMetaTable => this.m_meta_table.PlanetItemExchangePolicyMetaTable;
    public SystemMailMetaTable SystemMailMetaTable => this.m_meta_table.SystemMailMetaTable;
    
    public ItemMetaTable ItemMetaTable => this.m_meta_table.ItemMetaTable;
    
    public TextStringMetaTable TextStringMetaTable => this.m_meta_table.TextStringMetaTable;

    /// <summary>
    /// The initializer runs first, and the constructor replaces this MetaTable when a source is
    /// given.
    /// </summary>
    private readonly MetaTable m_meta_table = new ();

    /// <summary>
    /// Without a source the table is empty and Version stays null. With a source, Version is the
    /// given name or a new GUID when no name is passed.
    /// </summary>
    public BrokerMetaTable(MetaTable source = null, string versionName = null)
    {
        if (source != null)
        {
            this.m_meta_table = source;
            this.Version = versionName ?? Guid.NewGuid().ToString();
        }
    }
}
