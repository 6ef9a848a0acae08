/*
 * Holds the containers a MetaTable fills. Each table's dictionary is init-only, so a reload builds
 * new table objects instead of editing the old ones. MetaHelper exposes the game config as a
 * static value.
 */
namespace MetaAssets
{
    public class PlanetItemExchangePolicyMetaTable
    {
        public List<PlanetItemExchangePolicyMetaData> PlanetItemExchangePolicyDataList { get; init; } = new();
        /// <summary>
        /// loadForBrokerApi fills the list and this dictionary from the same deserialized list, so
        /// both refer to the same policy objects.
        /// </summary>
        public Dictionary<string, PlanetItemExchangePolicyMetaData> PlanetItemExchangePolicyDataListbyID { get; init; } = new();
    }

    public class ProductMetaTable
    {
        public Dictionary<int, ProductMetaData> ProductMetaDataListbyId { get; init; } = new();
    }

    public class SystemMailMetaTable
    {
        public Dictionary<string, SystemMailMetaData> SystemMailMetaDataListbyKey { get; init; } = new();
    }

    public class ItemMetaTable
    {
    }

    public class TextStringMetaTable
    {
    }

    public static class MetaHelper
    {
        /// <summary>Null until a MetaTable load succeeds; each load replaces it.</summary>
        public static GameConfigMetaData GameConfigMeta { get; internal set; }
    }
}
