// Billing stand-in: there is no app store here. Every purchase answers unpaid; only a test's own call to
// AnswerPaid(true) makes it answer paid.
namespace UnityEngine.Purchasing
{
    public static class Store
    {
        static bool paid;

        public static void AnswerPaid(bool answer) => paid = answer;

        // Asks the store to buy the product and hands back whether it was paid.
        public static void Buy(string productId, System.Action<bool> result)
        {
            Debug.Log("Store: " + productId + (paid ? " paid" : " not paid"));
            result(paid);
        }
    }
}
