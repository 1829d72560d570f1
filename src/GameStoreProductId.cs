/// <summary>
/// Eight store product identifiers; RemoveAds, first, holds the default value 0.
/// </summary>
public enum GameStoreProductId
{
	RemoveAds,
	SceneLimitation_Bath,
	SceneLimitation_Clinic,
	SceneLimitation_Food_Dresses,
	SceneLimitation_Park,
	SceneLimitation_Photo,
	Unlock_All,
	Unlock_Puppies
}
