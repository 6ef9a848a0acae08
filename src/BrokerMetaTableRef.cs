/// <summary>
/// Holds one BrokerMetaTable reference, fixed at construction and exposed read-only through
/// MetaTable.
/// </summary>
public class BrokerMetaTableRef
{
    private readonly BrokerMetaTable m_meta_table;
        
    public BrokerMetaTable MetaTable => m_meta_table;
        
    public BrokerMetaTableRef(BrokerMetaTable metaTable)
    {
        m_meta_table = metaTable;
    }
}
