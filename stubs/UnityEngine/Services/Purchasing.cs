// Stand-in of Unity IAP (UnityEngine.Purchasing), the billing stand-in: the store initializes at
// once with the products the game added, and answers unpaid: InitiatePurchase reports
// OnPurchaseFailed(PaymentDeclined) on the next frame and never ProcessPurchase, unless a test's
// own call to StandIn.Billing.PayNext set the next purchase to pay with the receipt it gave.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }

		public ProductDefinition definition { get; private set; }
		/// <summary>
		/// This is always true here, while in Unity IAP it reflects whether the store offered the
		/// product when it initialized.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		internal List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.Find(p => p.definition.id == id) ?? all.Find(p => p.definition.storeSpecificId == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener);
			foreach (ProductDefinition d in builder.products) store.products.all.Add(new Product(d));
			// OnInitialized is called before Initialize returns, and OnInitializeFailed is never
			// called, while Unity IAP answers asynchronously after the store replies and can fail.
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>The stand-in store: controller, extension provider and Apple extensions at once.</summary>
	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		IStoreListener listener;

		internal Store(IStoreListener listener) { this.listener = listener; }

		public ProductCollection products { get; } = new ProductCollection();

		public void InitiatePurchase(Product product)
		{
			if (product == null) return;
			string receipt = StandIn.Billing.TakeReceipt();
			StandIn.Engine.Post(() =>
			{
				Debug.Log("[billing] purchase of " + product.definition.id + (receipt == null ? " declined" : " paid"));
				if (receipt == null)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = receipt;
				// The returned PurchaseProcessingResult is ignored here, while in Unity IAP a
				// Pending result leaves the transaction open until ConfirmPendingPurchase and it
				// is delivered again on a later start.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

		/// <summary>Nothing was ever paid, so nothing is restored.</summary>
		public void RestoreTransactions(Action<bool> callback) { StandIn.Engine.Post(() => callback(true)); }
	}
}
