// Stand-in for the maker's PriveLio.ShopItem: a store entry, its price id and what it gives.
namespace PriveLio
{
	public sealed class ShopItem
	{
		/// <summary>One reward: count of the wallet item itemId.</summary>
		public sealed class Package
		{
			public string itemId;
			public int count;
		}

		public string id;
		public string priceId;
		/// <summary>Bought again and again (coin packs); a one-time purchase is restorable instead.</summary>
		public bool consumable;
		public Package[] rewards = new Package[0];

		public string GetPriceID()
		{
			return priceId;
		}
	}
}
