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
	}
}
