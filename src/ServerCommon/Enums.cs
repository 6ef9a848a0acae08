namespace ServerCommon
{
    public enum ServerType
    {
        None = 0,
        BrokerApi,
    }

    /// <summary>
    /// Member names are the currency names that meta data and MoneyDoc use.
    /// </summary>
    public enum CurrencyType
    {
        None = 0,
        Sapphire,
    }

    /// <summary>
    /// Stored by name in planet_item_exchange_order.bribevik_item_type.
    /// </summary>
    public enum BribevikItemType
    {
        None = 0,
        Currency,
        Product,
    }

    public enum PlanetItemType
    {
        None = 0,
        Currency,
        Product,
    }

    /// <summary>
    /// Currencies that a planet gives in exchange; the names are those of PlanetItemId in meta data.
    /// </summary>
    public enum PlanetCurrencyType
    {
        None = 0,
        Emerald,
    }

    public enum AccountType
    {
        Unknown = 0,
    }

    public enum EntityType
    {
        None = 0,
        PlanetItemUser,
        BrokerMail,
    }

    public enum OwnerEntityType
    {
        None = 0,
        Account,
    }

    public enum LogActionType
    {
        None = 0,
        MailSend,
        PlanetItemMailSend,
        USER_ECHO_SYSTEM,
        ECHO_SYSTEM_FAIL,
        UserUserAccountLogin,
        PlanetAccountLogin,
        PlanetItemExchangeCreateOrder,
        PlanetItemExchangeCompleteOrder,
        OldPlanetCurrencyExchangeCreateOrder,
        OldPlanetCurrencyExchangeFinishOrder,
    }

    public enum LogDomainType
    {
        None = 0,
        CaliumEchoSystemFail,
    }

    public enum LogTransToOutputType
    {
        OWN_APPENDERS,
    }

    public enum CaliumEventStatus
    {
        None = 0,
        Entered,
    }
}
