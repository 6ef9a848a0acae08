/*
 * Lets an object make a TInfo linked to a parent log invoker, and `out` makes the interface
 * covariant in TInfo.
 */
using ServerCommon;

namespace BrokerCore.BrokerBusinessLog;

public interface IBusinessLogInfo<out TInfo>
    where TInfo : ILogInvoker.IInfo, new()
{
    public TInfo createWithParent(ILogInvoker parent);
}
