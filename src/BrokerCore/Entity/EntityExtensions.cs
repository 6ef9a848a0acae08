/*
 * Offers lookups of an entity's attribute or action by type that throw through
 * NullReferenceCheckHelper instead of returning null. Callers therefore use the result directly,
 * which relies on the attribute or action having been registered earlier, as the entities' onInit
 * methods do.
 */
using System.Runtime.CompilerServices;
using Amazon.DynamoDBv2;
using ServerCommon;
using ServerCore;

namespace BrokerCore.Entity;

public static class EntityExtensions
{
    public static TEntityAttributeBase getEntityAttributeNotNull<TEntityAttributeBase>(this EntityBase entity) where TEntityAttributeBase : EntityAttributeBase
    {
        TEntityAttributeBase? found_attribute = entity.getEntityAttribute<TEntityAttributeBase>();
        NullReferenceCheckHelper.throwIfNull(found_attribute, () => $"entity attribute TEntityAttributeBase not found - {entity.toBasicString()}", "attribute");
        return found_attribute;
    }

    public static TEntityActionBase getEntityActionNotNull<TEntityActionBase>(this EntityBase entity) where TEntityActionBase : EntityActionBase
    {
        TEntityActionBase? found_action = entity.getEntityAction<TEntityActionBase>();
        NullReferenceCheckHelper.throwIfNull(found_action, () => $"entity action TEntityActionBase not found - {entity.toBasicString()}", "action");
        return found_action;
    }
}
