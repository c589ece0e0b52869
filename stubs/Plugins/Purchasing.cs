// Stand-in for Unity IAP (UnityEngine.Purchasing): the product and store types the game calls; no store is reached.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
	public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition {
		public string id, storeSpecificId;
		public ProductType type;
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
	}
	public class ProductMetadata {
		public string isoCurrencyCode = "";
		public decimal localizedPrice;
	}
	public class Product {
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
		public string receipt, transactionID;
		public Product(ProductDefinition definition) { this.definition = definition; }
		public override string ToString() { return definition.id; }
	}
	public class ProductCollection {
		internal List<Product> _products = new List<Product>();
		public Product[] all { get { return _products.ToArray(); } }
		public Product WithID(string id) { return _products.FirstOrDefault(p => p.definition.id == id); }
	}
	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product p) { purchasedProduct = p; }
	}
	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}
	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}
	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] others) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { _products.Add(new ProductDefinition(id, type)); return this; }
	}

	/// <summary>
	/// The store is a billing service, not reached here. Its stand-in answers every purchase unpaid
	/// (OnPurchaseFailed); only a test's own call may set AnswerPaid, and then it hands the purchase to
	/// ProcessPurchase.
	/// </summary>
	public static class UnityPurchasing {
		public static bool AnswerPaid;
		class Controller : IStoreController, IExtensionProvider {
			internal IStoreListener _listener;
			public ProductCollection products { get; } = new ProductCollection();
			public void InitiatePurchase(Product product) {
				if(AnswerPaid) _listener.ProcessPurchase(new PurchaseEventArgs(product));
				else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
			public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
			/// <summary>
			/// This does nothing in the stub, whereas in Unity IAP it finishes a purchase that
			/// ProcessPurchase left Pending.
			/// </summary>
			public void ConfirmPendingPurchase(Product product) { }
			/// <summary>
			/// This always gives null, whereas Unity IAP gives the store's extension object.
			/// </summary>
			public T GetExtension<T>() where T : IStoreExtension { return default(T); }
		}
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			var c = new Controller { _listener = listener };
			foreach(ProductDefinition d in builder._products) c.products._products.Add(new Product(d));
			// OnInitialized runs at once inside Initialize, before it returns, while Unity IAP
			// answers later, after the store replies.
			listener.OnInitialized(c, c);
		}
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}
}

// What src uses of it stands inside #if (UNITY_IOS || UNITY_ANDROID) blocks, which this build leaves out.
namespace UnityEngine.Purchasing.Security { public static class Placeholder { } }
