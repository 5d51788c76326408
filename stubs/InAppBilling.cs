// Stand-in for the billing library Xamarin.InAppBilling, which no registry serves. It answers
// unpaid: Connect raises OnConnected, GetPurchases returns only what a test recorded in
// RecordedPurchases, QueryInventoryAsync returns a product for each id asked, and BuyProduct makes no
// purchase and raises OnInAppBillingError.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Xamarin.InAppBilling
{
    public static class ItemType
    {
        public const string Product = "inapp";
    }

    public enum InAppBillingErrorType
    {
        BillingUnavailable
    }

    public class Product
    {
        public string ProductId { get; set; }
    }

    public class Purchase
    { }

    public delegate void OnConnectedDelegate();

    public delegate void InAppBillingErrorDelegate(InAppBillingErrorType error, string message);

    public class InAppBillingServiceConnection
    {
        public InAppBillingServiceConnection(Activity activity, string publicKey)
        {
            BillingHandler = new BillingHandler(this);
        }

        public event OnConnectedDelegate OnConnected;

        public event InAppBillingErrorDelegate OnInAppBillingError;

        public BillingHandler BillingHandler { get; private set; }

        public void Connect()
        {
            if (OnConnected != null)
                OnConnected();
        }

        public void Disconnect()
        { }

        public void Dispose()
        { }

        internal void RaiseError(InAppBillingErrorType error, string message)
        {
            if (OnInAppBillingError != null)
                OnInAppBillingError(error, message);
        }
    }

    public class BillingHandler
    {
        /// <summary>
        /// For tests only: the purchases recorded, which nothing in a run can add to.
        /// </summary>
        internal static readonly List<Purchase> RecordedPurchases = new List<Purchase>();

        readonly InAppBillingServiceConnection connection;

        internal BillingHandler(InAppBillingServiceConnection connection)
        {
            this.connection = connection;
        }

        public IList<Purchase> GetPurchases(string itemType)
        {
            return new List<Purchase>(RecordedPurchases);
        }

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            IList<Product> products = skuList.Select(id => new Product { ProductId = id }).ToList();
            return Task.FromResult(products);
        }

        public void BuyProduct(Product product)
        {
            connection.RaiseError(InAppBillingErrorType.BillingUnavailable, "No purchase can be made here: " + product.ProductId);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        { }
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class Security
    {
        /// <summary>
        /// Decodes nothing: the key stays hidden, and the stand-in needs none.
        /// </summary>
        public static string Unify(string[] element, int[] segmentOrder)
        {
            return string.Empty;
        }
    }
}
