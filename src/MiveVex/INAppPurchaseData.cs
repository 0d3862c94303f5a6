using UnityEngine;

namespace MiveVex
{
	/// <summary>
	/// Product id strings for in-app packs; the pack ids here are the values ShowPackageOfferPopup
	/// passes to ShowSpecificPackOffer.
	/// </summary>
	public class INAppPurchaseData
	{
		public const string revival_pack		= "revival_pack";
		public const string mission_pack		= "mission_pack";
		public const string double_coin_pack	= "double_coin_pack";
		public const string total_pack			= "total_pack";

		public const string fistful_gem 	= "fistful_gem";
		public const string fistful_gem2 	= "fistful_gem2";
		public const string pouch_gem 		= "pouch_gem";
		public const string pouch_gem2		= "pouch_gem2";
		public const string box_gem 		= "box_gem";

		/// <summary>
		/// Value starts with a digit, so the string differs from the constant name.
		/// </summary>
		public const string character_pack	= "3character_pack";
		public const string chapter_pack	= "5chapter_pack";

		/// <summary>
		/// Jewels a gem product adds; 0 for a pack. The amounts are not in any data file here.
		/// </summary>
		public static int GemAmount(string id)
		{
			switch (id)
			{
				case fistful_gem: return 10;
				case fistful_gem2: return 20;
				case pouch_gem: return 50;
				case pouch_gem2: return 100;
				case box_gem: return 200;
			}
			return 0;
		}

		/// <summary>
		/// Whether the save owns a pack; the total pack covers the three single packs.
		/// </summary>
		public static bool IsOwned(string id)
		{
			UserData u = GameDataManager.Instance.userData;
			switch (id)
			{
				case revival_pack: return u.revival_pack || u.total_pack;
				case mission_pack: return u.mission_pack || u.total_pack;
				case double_coin_pack: return u.double_coin_pack || u.total_pack;
				case total_pack: return u.total_pack;
				case character_pack: return u.characterPack;
				case chapter_pack: return u.chapterPack;
			}
			return false;
		}

		/// <summary>
		/// Gives a product the store answered paid: a pack's flag in the save, or a gem product's
		/// jewels. The shop's purchased marks and pack panel then follow the save.
		/// </summary>
		public static void Grant(string id)
		{
			UserData u = GameDataManager.Instance.userData;
			switch (id)
			{
				case revival_pack: u.revival_pack = true; break;
				case mission_pack: u.mission_pack = true; break;
				case double_coin_pack: u.double_coin_pack = true; break;
				case total_pack: u.total_pack = true; break;
				case character_pack: u.characterPack = true; break;
				case chapter_pack: u.chapterPack = true; break;
				default: GameDataManager.Instance.AddJewel(GemAmount(id)); break;
			}
			DataManager.Instance.SaveUserData();
			if (Shop.IsExist()) Shop.Instance.RefreshPurchased();
		}
	}
}
