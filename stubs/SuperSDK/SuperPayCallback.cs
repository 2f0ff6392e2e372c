// Stand-in for the SuperSDK billing plug-in's SuperPayCallback: what a buyer implements to hear the payment's result.
namespace com.dataeye.apptutti.supersdk
{
    public interface SuperPayCallback
    {
        // message: JSON {"result":bool,"failReason":string,"payIndex":int}.
        void payResult(string message);
    }
}
