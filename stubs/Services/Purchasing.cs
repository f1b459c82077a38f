// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: the store answers unpaid. A purchase
// is declined unless a test's own call (UnityPurchasing.ApproveNextPurchase) approves the next one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown
	}

	public class ProductDefinition
	{
		public string id { get; }
		public ProductType type { get; }
		internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		/// <summary>
		/// Always true in this stub. In Unity IAP it follows the product metadata the store
		/// returns.
		/// </summary>
		public bool availableToPurchase => true;
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public override string ToString() => definition.id;
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// Both module arguments are ignored in this stub. Unity IAP uses them to choose the store
		/// implementation.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static bool approveNext;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// OnInitialized is called at once, before Initialize returns, with one object as both
			// controller and extension provider. Unity IAP reports initialization later, once the
			// store answers.
			var store = new Store(listener, builder.products.Select(d => new Product(d)).ToList());
			listener.OnInitialized(store, store);
		}

		/// <summary>Not part of Unity's API: for a test only, the next purchase is approved.</summary>
		public static void ApproveNextPurchase() => approveNext = true;

		sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }

			public Store(IStoreListener listener, List<Product> all)
			{
				this.listener = listener;
				products = new ProductCollection(all);
			}

			public void InitiatePurchase(Product product)
			{
				bool approved = approveNext;
				approveNext = false;
				if (approved) listener.ProcessPurchase(new PurchaseEventArgs(product));
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			// Nothing was ever bought here, so the restore succeeds and restores nothing.
			public void RestoreTransactions(Action<bool> callback) => callback(true);
		}
	}
}
