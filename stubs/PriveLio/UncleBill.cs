// Stand-in for the maker's billing, UncleBill (PriveLio.Store for the store, PriveLio.Context for
// the catalogue): there is no store here, so nobody is rich, a purchase never succeeds and a
// restore finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.Store
{
	public static class UncleBill
	{
		#region Store
		/// <summary>Answers unpaid at once: no store takes the payment.</summary>
		public static void AskForBuy( string priceId, bool consumable, Action<bool> callback )
		{
			Debug.Log( "UncleBill : purchase of " + priceId + " refused (no store)." );
			if( callback != null ) callback( false );
		}

		/// <summary>Answers at once with nothing bought before.</summary>
		public static void RestoreAllPurchases( Action<string[]> callback )
		{
			Debug.Log( "UncleBill : restore found no purchases (no store)." );
			if( callback != null ) callback( new string[0] );
		}

		/// <summary>Would open the app's store page (its review page when review is set).</summary>
		public static void OpenStore( string appId, bool review )
		{
			Debug.Log( "UncleBill : store page " + ( appId ?? "of this app" ) + ( review ? " (review)" : "" ) + " not opened (no store)." );
		}
		#endregion
	}
}

namespace PriveLio.Context
{
	public static class UncleBill
	{
		static readonly Dictionary<string, ShopItem> catalogue = new Dictionary<string, ShopItem>();

		#region Player
		/// <summary>Whether the player has paid (removes ads); never, as nothing can be bought.</summary>
		public static bool IsRich
		{
			get { return false; }
		}
		#endregion

		#region Catalogue
		/// <summary>
		/// The store entry for a key. No catalogue ships with the game, so an entry is described from
		/// its key when first asked for: priced under the key, giving one of the key's item;
		/// "adfree" (ad removal) is the one-time purchase, the rest are consumable packs.
		/// </summary>
		public static ShopItem GetShopItemByID( string id )
		{
			PriveLio.Diagnostics.Debugger.Assert( id != null, "UncleBill.GetShopItemByID : id is null." );
			if( id == null ) return null;
			ShopItem item;
			if( !catalogue.TryGetValue( id, out item ) )
			{
				item = new ShopItem
				{
					id = id,
					priceId = id,
					consumable = id != "adfree",
					rewards = new[] { new ShopItem.Package { itemId = id, count = 1 } },
				};
				catalogue[id] = item;
			}
			return item;
		}

		/// <summary>The entry already described with that price id, or null.</summary>
		public static ShopItem GetShopItemByPriceID( string priceId )
		{
			foreach( ShopItem item in catalogue.Values )
				if( item.priceId == priceId ) return item;
			return null;
		}
		#endregion
	}
}

/// <summary>
/// Director imports both PriveLio.Store and PriveLio.Context and says just UncleBill; a type in the
/// global namespace is found before imported ones, so this one answers it, from the player's context.
/// </summary>
public static class UncleBill
{
	public static bool IsRich
	{
		get { return global::PriveLio.Context.UncleBill.IsRich; }
	}
}
