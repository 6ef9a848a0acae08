/*
 * Loads a single document of type TDoc whose key is built from the given partition value and the
 * fixed sort key "empty". It makes the primary key for TDoc and queries by that key's PK and the
 * same sort key. It returns the first failed result with a null document, or the query's result
 * with whatever document it found. Callers treat a null document as not found.
 */
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using ServerCommon;

namespace BrokerCore.Entity;

public static class EntityHelper
{
    public static async Task<(Result, TDoc?)> findDocByPk<TDoc>(string pk, EntityBase owner, DynamoDbClient dynamoDbClient) where TDoc : DynamoDbDocBase, new()
    {
        // The owner is used only in error text, but a null owner throws immediately.
        ArgumentNullException.ThrowIfNull(owner, "owner is null !!!");
        (Result result, PrimaryKey? user_primary_key) = await DynamoDBDocBaseHelper.makePrimaryKey<TDoc>(pk, "empty");
        if (result.isFail())
        {
            return (result, null);
        }
        ArgumentNullException.ThrowIfNull(user_primary_key, "user_primary_key is null !!! - " + owner.toBasicString());
            
        // The query uses the PK produced by makePrimaryKey, not the raw pk string.
        var query_config = DynamoDbClientHelper.makeQueryConfigForReadByPKSK(dynamoDbClient, user_primary_key.PK, "empty");
        (result, TDoc? found_doc) = await DynamoDBDocBaseHelper.simpleQueryDocTypeWithQueryOperationConfig<TDoc>(dynamoDbClient, query_config);
        if (result.isFail())
        {
            return (result, null);
        }
        
        return (result, found_doc);
    }
}
