// Stand-in for Unity IAP: the store initialises with the products it is given, every purchase fails as not paid.
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined }

	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId, string payload);
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
		public string id { get; }
		public ProductType type { get; }
	}

	// Unity IAP's fake store gives every product this price.
	public class ProductMetadata
	{
		public decimal localizedPrice { get; } = 0.01m;
		public string localizedPriceString { get; } = "$0.01";
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string receipt { get { return null; } }
		public string transactionID { get { return null; } }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Always reports success with every added product, on the next engine step through
			// Engine.RunOnMainThread, whereas Unity IAP asks the store and can call
			// OnInitializeFailed instead.
			var controller = new StoreController(listener, builder.definitions.Select(d => new Product(d)).ToArray());
			Debug.Log("[UnityIAP] Initialize with " + controller.products.all.Length + " products");
			Engine.RunOnMainThread(() => listener.OnInitialized(controller, controller));
		}

		class StoreController : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;

			public StoreController(IStoreListener listener, Product[] products)
			{
				this.listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; }

			public void InitiatePurchase(string productId, string payload)
			{
				// Never charges or calls ProcessPurchase. A known id fails as PaymentDeclined. An
				// unknown id fails as ProductUnavailable and is given a fresh Consumable product.
				// Both failures are reported on the next engine step.
				Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
				PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
				product = product ?? new Product(new ProductDefinition(productId, ProductType.Consumable));
				Debug.Log("[UnityIAP] InitiatePurchase " + productId + ": not paid (" + reason + ")");
				Engine.RunOnMainThread(() => listener.OnPurchaseFailed(product, reason));
			}
		}
	}
}
