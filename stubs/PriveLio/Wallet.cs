// Stand-in for the maker's PriveLio.Wallet and InventoryItem: item counts by id (coins are "coin"),
// kept in PlayerPrefs so that a restart reads them back once they are saved.
using System;
using PriveLio.Diagnostics;
using UnityEngine;

namespace PriveLio
{
	/// <summary>What the wallet holds of one item.</summary>
	public sealed class InventoryItem
	{
		public readonly string id;
		public readonly int count;

		public InventoryItem( string id, int count )
		{
			this.id = id;
			this.count = count;
		}
	}

	public static class Wallet
	{
		const string KeyPrefix = "PriveLio.Wallet.";

		/// <summary>After every change: the item as it is now, and its count.</summary>
		public static event Action<InventoryItem, int> itemChangedCallback;

		#region Reading
		public static int GetItemCount( string id )
		{
			return PlayerPrefs.GetInt( KeyPrefix + id, 0 );
		}

		/// <summary>The item, or null when the wallet has never held it.</summary>
		public static InventoryItem Get( string id )
		{
			return PlayerPrefs.HasKey( KeyPrefix + id ) ? new InventoryItem( id, GetItemCount( id ) ) : null;
		}
		#endregion

		#region Changing
		/// <summary>Adds count of the item; reason says where it came from ("iap", "buy", ...).</summary>
		public static void Gain( string id, int count, string reason )
		{
			Debugger.Assert( !string.IsNullOrEmpty( id ), "Wallet.Gain : id is empty." );
			Debugger.Assert( count >= 0, "Wallet.Gain : count is negative." );
			if( string.IsNullOrEmpty( id ) || count < 0 ) return;
			Set( id, GetItemCount( id ) + count );
		}

		/// <summary>Adds every reward of a shop item.</summary>
		public static void Gain( ShopItem item, string reason )
		{
			Debugger.Assert( item != null, "Wallet.Gain : item is null." );
			if( item == null ) return;
			foreach( ShopItem.Package package in item.rewards ) Gain( package.itemId, package.count, reason );
		}

		public static void Use( string id )
		{
			Use( id, 1 );
		}

		/// <summary>Takes count of the item; more than is held takes nothing (the wallet never goes below zero).</summary>
		public static void Use( string id, int count )
		{
			int held = GetItemCount( id );
			Debugger.Assert( count >= 0 && count <= held, "Wallet.Use : " + count + " " + id + " asked, " + held + " held." );
			if( count < 0 || count > held ) return;
			Set( id, held - count );
		}

		/// <summary>Writes the counts to the settings file.</summary>
		public static void Save()
		{
			PlayerPrefs.Save();
		}

		static void Set( string id, int count )
		{
			PlayerPrefs.SetInt( KeyPrefix + id, count );
			Action<InventoryItem, int> changed = itemChangedCallback;
			if( changed != null ) changed( new InventoryItem( id, count ), count );
		}
		#endregion
	}
}
