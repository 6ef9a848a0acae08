namespace MetaAssets
{
    /// <summary>
    /// One exchange policy row. Amounts are signed per unit of exchange: a spend is negative, a
    /// gain positive. Types and ids are kept as strings and parsed by the callers.
    /// </summary>
    public class PlanetItemExchangePolicyMetaData
    {
        public string ID { get; set; }
        public string BribevikItemType { get; set; }
        public string BribevikItemId { get; set; }
        public int BribevikItemAmount { get; set; }
        public string PlanetItemType { get; set; }
        public string PlanetItemId { get; set; }
        public int PlanetItemAmount { get; set; }
        public int DailyTotalAmountLimit { get; set; }
        public int DailyUserAmountLimit { get; set; }
    }

    public class ProductItemMetaData
    {
        public int Id { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// A product; a zero ItemID_First means it gives no items. SystemMail_First is the key of the
    /// system mail that delivers it.
    /// </summary>
    public class ProductMetaData
    {
        public int Id { get; set; }
        public int ItemID_First { get; set; }
        public List<ProductItemMetaData> First_List { get; set; } = new();
        public string SystemMail_First { get; set; }
    }

    public class SystemMailMetaData
    {
        public string Key { get; set; }
        public string Mail_Title { get; set; }
        public string Mail_Desc { get; set; }
    }

    public class GameConfigMetaData
    {
        /// <summary>Seconds a system mail is kept before it expires.</summary>
        public int SystemMailStoragePeriod { get; set; }
    }
}
