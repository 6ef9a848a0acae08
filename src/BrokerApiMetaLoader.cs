/*
 * Reads meta data from a directory into a MetaTable and checks every planet item exchange policy
 * row. It wraps the result in a BrokerMetaTable that is registered under its version and becomes
 * the default. A ReaderWriterLockSlim makes load run exclusively against getMetaTable readers.
 * Validation problems are only logged and do not fail the load. Exceptions thrown while reading or
 * checking the data are caught and returned as a MetaFileReadException result with no table.
 */
using System.Collections.Concurrent;
using MetaAssets;
using ServerCommon;
using ServerCommon.MetaValidation;

public class BrokerApiMetaLoader : IDisposable
{
    /// <summary>
    /// This is used when load gets no path. loadMetaData resolves it against the current working
    /// directory.
    /// </summary>
    private readonly string m_input_path    = "resource/meta";
    
    /// <summary>
    /// Tables are keyed by BrokerMetaTable.Version. load passes no version name, so each loaded
    /// table is stored under a new GUID.
    /// </summary>
    private readonly ConcurrentDictionary<string, BrokerMetaTable> m_meta_tables = new ();
    /// <summary>
    /// This stays null until the first successful load, so getMetaTable returns null before then.
    /// </summary>
    private BrokerMetaTable m_default_meta_table = null;
    
    private readonly ReaderWriterLockSlim m_lock = new ();
    private bool m_disposed = false;

    /// <summary>
    /// The write lock is held for the whole file read and validation, so getMetaTable calls block
    /// until the load ends.
    /// </summary>
    public Result load(string dataPath = null)
    {
        try
        {
            m_lock.EnterWriteLock();
                
            var (loadResult, meta) = loadMetaData(dataPath);
            
            // 로드 실패
            if (ResultHelper.isFail(loadResult) || meta == null)
                return loadResult;
            
            // If the version were already present, TryAdd would fail and the previous default
            // would stay in place. With GUID versions every successful load becomes the new
            // default.
            if (m_meta_tables.TryAdd(meta.Version, meta))
            {
                m_default_meta_table = meta;
            }
            
            return loadResult;
        }
        finally
        {
            m_lock.ExitWriteLock();
        }
    }

    /// <summary>
    /// On any failure this returns a failed Result together with a null table. On success the table
    /// comes back even if policy rows had validation errors.
    /// </summary>
    private (Result, BrokerMetaTable) loadMetaData(string dataPath = null, string versionName = null)
    {
        var ret            = new Result();

        var input_path = dataPath ?? this.m_input_path;
        
        try
        {
            // A relative path is combined with the current directory, and an absolute path is kept
            // as given.
            input_path = Path.GetFullPath(input_path, Environment.CurrentDirectory);
            if (Directory.Exists(input_path) == false)
            {
                ResultHelper.setFail(ret, ServerErrorCode.MetaFileReadException, "Meta data path not found: " + input_path);
                
                return (ret, null);
            }
            
            var metaTable = new MetaTable();
            
            // MetaTable을 통한 메타 데이터 로드
            metaTable.loadForBrokerApi(input_path);
            
            var planetItemExchangeErrorCollection = new ValidatorErrorCollection();
            
            // All policy rows add their problems to one shared collection, so every error is
            // gathered before the single log call.
            foreach (var policyData in metaTable.PlanetItemExchangePolicyMetaTable.PlanetItemExchangePolicyDataList)
            {
                validate(policyData, metaTable, planetItemExchangeErrorCollection);
            }

            // Errors are only logged here, and the load still succeeds and returns the table.
            if (planetItemExchangeErrorCollection.HasError)
            {
                planetItemExchangeErrorCollection.log();
            }
            
            var broker_meta_table = new BrokerMetaTable(metaTable, versionName);
            
            return (ret, broker_meta_table);
        }
        catch (Exception e)
        {
            // This also catches a non-numeric Product BribevikItemId and a null type string, both
            // of which throw during validation.
            ResultHelper.setFail(ret, ServerErrorCode.MetaFileReadException, $"Meta data load failed => {e.Message}");
        }
        
        return (ret, null);
    }
    
    /// <summary>
    /// A null or empty name, or "default", returns the latest default table. An unknown version
    /// name also falls back to the default instead of returning null.
    /// </summary>
    public BrokerMetaTable getMetaTable(string versionName = null)
    {
        try
        {
            m_lock.EnterReadLock();
                
            if (string.IsNullOrEmpty(versionName) || versionName == "default")
            {
                return m_default_meta_table;
            }
            
            return m_meta_tables.GetValueOrDefault(versionName, m_default_meta_table);
        }
        finally
        {
            m_lock.ExitReadLock();
        }
    }
    
    /// <summary>
    /// Passed by ref to the check methods. The errors field refers to the caller's collection, so
    /// errors added through the struct reach that collection.
    /// </summary>
    private struct PolicyTableMetaErrorCheck
    {
        public MetaTable metaTable;
        public ValidatorErrorCollection errors;
    }
    
    private ValidatorErrorCollection validate(PlanetItemExchangePolicyMetaData planetItemExchange, MetaTable metaTable,
        ValidatorErrorCollection errors)
    {
        var check = new PolicyTableMetaErrorCheck
        {
            metaTable = metaTable,
            errors = errors
        };
        
        // Both sides of the exchange are checked for every row, so one row can log errors from
        // each.
        checkBribevikItemSwap(planetItemExchange, ref check);
        checkPlanetItemSwap(planetItemExchange, ref check);
       
        return check.errors;
    }
    
    private static void checkPlanetItemSwap(PlanetItemExchangePolicyMetaData data, ref PolicyTableMetaErrorCheck check)
    {
        // For example, "currency" or "CURRENCY" maps to Currency. Any unmatched text becomes None
        // and is reported in the default branch.
        var planetItemType = convertToEnum(data.PlanetItemType, PlanetItemType.None);

        switch (planetItemType)
        {
            case PlanetItemType.Currency:
                var currencyType = convertToEnum(data.PlanetItemId, PlanetCurrencyType.None);
                if (currencyType == PlanetCurrencyType.None)
                    logError(nameof(data.PlanetItemId), $"Planet 화폐 타입이 잘못되었습니다 => PlanetItemId:{data.PlanetItemId}", ref check);
                break;
            // Planet-side products get no further checks here.
            case PlanetItemType.Product:
                break;
            default:
                logError(nameof(data.PlanetItemType), $"Planet 아이템 타입이 잘못되었습니다 => PlanetItemType:{data.PlanetItemType}", ref check);
                break;
        }
    }

    private static void checkBribevikItemSwap(PlanetItemExchangePolicyMetaData data, ref PolicyTableMetaErrorCheck check)
    {
        var bribevikItemType = convertToEnum(data.BribevikItemType, BribevikItemType.None);
        
        switch (bribevikItemType)
        {
            case BribevikItemType.Currency:

                var currencyType = convertToEnum(data.BribevikItemId, CurrencyType.None);
                if (currencyType == CurrencyType.None)
                    logError(nameof(data.BribevikItemId), $"Bribevik 화폐 타입이 잘못되었습니다 => BribevikItemId:{data.BribevikItemId}", ref check);
 
                break;
            
            case BribevikItemType.Product:
                
                // A non-numeric BribevikItemId throws here and the catch in loadMetaData turns it
                // into a failed load rather than a logged error.
                var productId = Convert.ToInt32(data.BribevikItemId);
                // product 검증
                if (check.metaTable.ProductMetaTable.ProductMetaDataListbyId.ContainsKey(productId) == false)
                    logError(nameof(data.BribevikItemId), $"BribevikItemId이 존재하지 않습니다 => BribevikItemId: {data.BribevikItemId}", ref check);
                
                // The amount is checked only for Bribevik products, not for Bribevik currency
                // rows.
                if (data.BribevikItemAmount <= 0)
                    logError(nameof(data.BribevikItemAmount), $"Product 수량은 0보다 커야합니다 => BribevikItemAmount:{data.BribevikItemAmount}", ref check);
                
                break;
            
            default:
                logError(nameof(data.BribevikItemType), $"Bribevik 아이템 타입이 잘못되었습니다 => BribevikItemType:{data.BribevikItemType}", ref check);
                break;
        }
    }
    
    private static void logError(string variableName, string msg, ref PolicyTableMetaErrorCheck check)
    {
        check.errors.add($"Invalid PlanetItemExchangePolicyMetaData Value: {variableName} - {msg}");
    }
        
    /// <summary>
    /// Underscores are removed before a case-insensitive parse, so "item_type" would match a member
    /// named ItemType. Enum.TryParse also accepts numeric strings, so "1" yields whatever value 1
    /// maps to, even if no member has that value. A null string throws at Replace.
    /// </summary>
    internal static TEnum convertToEnum<TEnum>(string enumTypeString, TEnum defaultValue) where TEnum : struct, Enum
    {
        var inputString = enumTypeString.Replace("_", "");
        return Enum.TryParse(inputString, true, out TEnum result) ? result : defaultValue;
    }
    
    /// <summary>
    /// Only the lock is disposed. After that, load and getMetaTable throw ObjectDisposedException
    /// when they try to take the lock.
    /// </summary>
    public void Dispose()
    {
        if (m_disposed) return;
        
        m_lock.Dispose();
        m_disposed = true;
    }
}
