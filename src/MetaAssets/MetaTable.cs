/*
 * Reads the broker's meta data from JSON files in one folder with Newtonsoft and indexes each list
 * by its key. loadForBrokerApi deserializes all four files first. It then builds new table objects
 * with dictionaries keyed by id or key, and only then assigns them to the properties.
 * ItemMetaTable and TextStringMetaTable are not touched by this load.
 */
using Newtonsoft.Json;

namespace MetaAssets
{
    /// <summary>
    /// Meta data read from a folder holding one JSON file per table. A missing or malformed file
    /// or a duplicate key throws, and the tables stay as they were.
    /// </summary>
    public class MetaTable
    {
        /// <summary>
        /// Each name is joined to the folder with Path.Combine, so the folder must hold files with
        /// exactly these names; on a case-sensitive file system the case must match too.
        /// </summary>
        public const string PlanetItemExchangePolicyFileName = "PlanetItemExchangePolicy.json";
        public const string ProductFileName = "Product.json";
        public const string SystemMailFileName = "SystemMail.json";
        public const string GameConfigFileName = "GameConfig.json";

        public ProductMetaTable ProductMetaTable { get; private set; } = new();
        public PlanetItemExchangePolicyMetaTable PlanetItemExchangePolicyMetaTable { get; private set; } = new();
        public SystemMailMetaTable SystemMailMetaTable { get; private set; } = new();
        public ItemMetaTable ItemMetaTable { get; } = new();
        public TextStringMetaTable TextStringMetaTable { get; } = new();

        /// <summary>
        /// Reads every file before replacing any table, and sets MetaHelper.GameConfigMeta last.
        /// </summary>
        public void loadForBrokerApi(string path)
        {
            var policies = readJson<List<PlanetItemExchangePolicyMetaData>>(path, PlanetItemExchangePolicyFileName);
            var products = readJson<List<ProductMetaData>>(path, ProductFileName);
            var mails = readJson<List<SystemMailMetaData>>(path, SystemMailFileName);
            // GameConfig.json holds a single object, not a list.
            var game_config = readJson<GameConfigMetaData>(path, GameConfigFileName);

            var policy_table = new PlanetItemExchangePolicyMetaTable
            {
                PlanetItemExchangePolicyDataList = policies,
                PlanetItemExchangePolicyDataListbyID = policies.ToDictionary(p => p.ID),
            };
            var product_table = new ProductMetaTable { ProductMetaDataListbyId = products.ToDictionary(p => p.Id) };
            var mail_table = new SystemMailMetaTable { SystemMailMetaDataListbyKey = mails.ToDictionary(m => m.Key) };

            // These assignments run only after every read and dictionary build has succeeded.
            PlanetItemExchangePolicyMetaTable = policy_table;
            ProductMetaTable = product_table;
            SystemMailMetaTable = mail_table;
            MetaHelper.GameConfigMeta = game_config;
        }

        private static T readJson<T>(string path, string fileName) where T : class
        {
            // File.ReadAllText throws if the file or the folder is missing.
            var text = File.ReadAllText(Path.Combine(path, fileName));

            // The ! only silences the compiler. A file containing the JSON literal null yields
            // null here: each of the three lists then throws in ToDictionary, while a null game
            // config is stored as it is.
            return JsonConvert.DeserializeObject<T>(text)!;
        }
    }
}
