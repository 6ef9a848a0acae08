namespace ServerCommon
{
    /// <summary>
    /// Reads and changes a user's money, kept as one MoneyDoc per user with an amount per currency.
    /// </summary>
    public static class CurrencyControlHelper
    {
        private static DynamoDbClient? m_dynamo_db_client;

        public static void setDbConnector(DynamoDbClient dynamoDbClient)
        {
            m_dynamo_db_client = dynamoDbClient;
        }

        private static async Task<(Result, MoneyDoc?)> findMoneyDoc(string userGuid)
        {
            var query_config = DynamoDbClientHelper.makeQueryConfigForReadByPKSK(m_dynamo_db_client!, new MoneyDoc(userGuid).getPK(), "empty");
            return await DynamoDBDocBaseHelper.simpleQueryDocTypeWithQueryOperationConfig<MoneyDoc>(m_dynamo_db_client!, query_config, true);
        }

        public static async Task<(Result, double)> getMoneyByUserGuid(string userGuid, CurrencyType currencyType)
        {
            var (result, money_doc) = await findMoneyDoc(userGuid);
            if (result.isFail())
            {
                return (result, 0);
            }
            return (result, money_doc!.getAttrib<MoneyAttrib>()!.Amounts.GetValueOrDefault(currencyType));
        }

        /// <summary>
        /// Adds the signed delta (a spend is negative) and returns the new balance; a balance that
        /// would go below zero is refused and nothing is written.
        /// </summary>
        public static async Task<(Result, double)> spendMoneyByUserGuid(string userGuid, CurrencyType currencyType, double delta)
        {
            var (result, money_doc) = await findMoneyDoc(userGuid);
            if (result.isFail())
            {
                return (result, 0);
            }

            var amounts = money_doc!.getAttrib<MoneyAttrib>()!.Amounts;
            double current_amount = amounts.GetValueOrDefault(currencyType);
            double new_amount = current_amount + delta;
            if (new_amount < 0)
            {
                result.setFail(ServerErrorCode.MoneyNotEnough, $"{currencyType} not enough - userGuid:{userGuid}, current:{current_amount}, delta:{delta}");
                return (result, current_amount);
            }

            amounts[currencyType] = new_amount;
            result = await DynamoDBDocBaseHelper.simpleInsertDocumentWithDocType(m_dynamo_db_client!, money_doc);
            return (result, result.isSuccess() ? new_amount : current_amount);
        }
    }
}
