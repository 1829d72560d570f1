namespace TallenorCommon.GlobalCommon
{
	/// <summary>One thing a store product gives (a scene, puppies, dress packs ...): whether it is owned, and getting it.</summary>
	public abstract class TallenorStoreProductItemContentBaseData
	{
		public abstract bool IsObtained ();

		/// <summary>Gives the content; pIsPurchasedNew: true for a new purchase, false for a restored one.</summary>
		public abstract void Obtain (bool pIsPurchasedNew);
	}
}
