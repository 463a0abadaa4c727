// Stand-in for Unity Purchasing (the app store's billing): it initializes with the products it is
// given and answers every purchase unpaid, as a failure the buyer cancelled. Written from
// StorePopupCtrl's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public class IDs : Dictionary<string, string> { public void Add(string id, params string[] stores) { foreach (var s in stores) this[s] = id; } }
	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, string storeId, ProductType type) { this.id = id; storeSpecificId = storeId; this.type = type; }
	}
	public class ProductMetadata { public string localizedPriceString { get; set; } = ""; public decimal localizedPrice { get; set; } public string isoCurrencyCode { get; set; } = ""; }
	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		/// <summary>
		/// Always true here; in Unity this is false when the store did not return the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		public string receipt { get; set; }
		public string transactionID { get; set; }
		public Product(ProductDefinition d) { definition = d; }
	}
	public class ProductCollection
	{
		public Product[] all { get; }
		public ProductCollection(IEnumerable<Product> p) { all = p.ToArray(); }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}
	public class PurchaseEventArgs { public Product purchasedProduct { get; } public PurchaseEventArgs(Product p) { purchasedProduct = p; } }
	public interface IExtensionProvider { }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}
	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class GooglePlay { public const string Name = "GooglePlay"; }
	public class StandardPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module, params object[] more) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { m_Products.Add(new ProductDefinition(id, id, type)); return this; }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs ids) { m_Products.Add(new ProductDefinition(id, ids.Values.FirstOrDefault() ?? id, type)); return this; }
	}
	public static class UnityPurchasing
	{
		/// <summary>The store that billing goes through; the default one never takes payment.</summary>
		public static Func<ConfigurationBuilder, IStoreListener, IStoreController> store = (b, l) => new UnpaidStore(b, l);
		/// <summary>
		/// Hands the controller to OnInitialized at once, inside this call, and never reports
		/// OnInitializeFailed; Unity initializes asynchronously and can fail.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { listener.OnInitialized(store(builder, listener), new Extensions()); }
		class Extensions : IExtensionProvider { }
		class UnpaidStore : IStoreController
		{
			readonly IStoreListener m_Listener;
			public ProductCollection products { get; }
			public UnpaidStore(ConfigurationBuilder b, IStoreListener l) { m_Listener = l; products = new ProductCollection(b.m_Products.Select(d => new Product(d))); }
			/// <summary>
			/// Every purchase fails at once as cancelled by the buyer and ProcessPurchase is never
			/// called; Unity asks the store, which can succeed.
			/// </summary>
			public void InitiatePurchase(Product product) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); }
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}

namespace UnityEngine.Purchasing.Extension { public interface IStoreExtension { } }
