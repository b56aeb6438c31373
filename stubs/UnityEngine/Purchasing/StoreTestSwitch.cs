// Test switch of the billing stand-in (UnityEngine.Purchasing). Only a test may set ApprovePurchases;
// nothing in the game or the host may set it. While it is false (the default) no purchase succeeds.
namespace UnityEngine.Purchasing
{
    public static partial class StoreTestSwitch
    {
        public static bool ApprovePurchases;
    }
}
