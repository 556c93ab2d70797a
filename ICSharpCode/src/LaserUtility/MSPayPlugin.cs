/*
 * The purchase, consume and previous-purchase methods return without doing anything, and none of
 * them calls the callback it is given.
 */
using System;

namespace LaserUtility
{
    public static class MSPayPlugin
    {
        public static void Purchase(string jsonPurchaseInfo, Action<string> callBack)
        {

        }

        public static void Consume(string productId)
        {

        }

        public static void CheckPreviousPurchase(Action<string[]> callBack)
        {

        }
    }
}
