/*
 * Lists the error codes a Result carries; Success is zero, and isSuccess treats every other value
 * as a failure.
 */
namespace ServerCommon
{
    public enum ServerErrorCode : int
    {
        Success = 0,
        /// <summary>
        /// Every value after Success is implicit, counting up by one, so inserting a member
        /// renumbers all later ones; this matters wherever a code is compared as an int, as the
        /// tests do with (int) casts against ApiException.ErrorCode.
        /// </summary>
        Unknown,
        UnhandledExceptionError,
        ArgumentException,
        InvalidParameter,
        JsonKeyNotFound,

        ServerLogicInitializeFailure,
        DBTableCreationFailure,
        DbFailure,
        DbFindFail,
        DbQueryFailure,
        DbTransaction,
        DBSaveError,
        DBDeleteError,
        SqlOperateError1,
        SqlOperateError2,
        UpdateItemFail,

        MetaDataNotFound,
        MetaFileReadException,

        FailToParseJwt,
        JwtInvalid,
        JwtExpired,
        SsoJwtExpired,
        SsoAccountNotFound,
        PlanetNotFound,
        PlanetSecretKeyIncorrect,

        AccountNotFound,
        UserNotFound,
        UserNotFoundByUserGuid,
        NicknameDocNotFound,
        NotFoundEntity,

        OrderNotFound,
        NotFoundOrderId,
        NotFoundExchangeItemStrategy,
        FailedGetPlanetItemExchangeOrder,
        SapphireExchangeOrderFail,
        MoneyNotEnough,
        DailyTotalAmountLimitExceeded,
        DailyUserAmountLimitExceeded,

        PostCaliumEventRequestFail,
    }
}
