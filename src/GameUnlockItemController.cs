using UnityEngine;
using System.Collections;

public class GameUnlockItemController:MonoBehaviour
{
	public GameObject unlockEffectObjectPrefab;


	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Blocks overlapping reward videos; a second call while one is playing ends at once without
	/// invoking pAction.
	/// </summary>
	private bool isPlayRv = false;

	public IEnumerator ShowRewardAdsUnlockItem(System.Action<bool> pAction = null)
	{
		if(isPlayRv)
		{
			yield break;
		}
		isPlayRv = true;
		yield return StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo(pResult=>{
			if(pResult)
			{
				// The effect is played only on a successful reward; pAction is called with the
				// result either way.
				StartCoroutine(ShowUnlockEffect());
			}
			if(pAction!=null)
			{
				pAction(pResult);
			}
		}));
		isPlayRv = false;
	}

	private IEnumerator ShowUnlockEffect()
	{
		if(unlockEffectObjectPrefab==null)
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
			yield break;
		}
		
		// Only one effect is kept under this object: any existing particle child is stopped and
		// destroyed before the new one is added.
		ParticleSystem oldEffects = gameObject.GetComponentInChildren<ParticleSystem>();
		if (oldEffects != null) 
		{
			oldEffects.Stop();
			if(oldEffects.GetComponent<AudioSource>()!=null)
			{
				oldEffects.GetComponent<AudioSource>().Stop();
			}
			Destroy (oldEffects.gameObject);
		}
		
		GameObject effectObj = Instantiate(unlockEffectObjectPrefab) as GameObject;
		if(effectObj!=null)
		{
			effectObj.transform.parent = transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			effectObj.transform.localScale = Vector3.one;
		}
		// Looked up in the new effect itself: Destroy is deferred to frame end, so a lookup under this
		// object could still return the old effect that was just destroyed.
		ParticleSystem unlockEffect = effectObj != null ? effectObj.GetComponentInChildren<ParticleSystem>() : null;
		if (unlockEffect == null) 
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
			yield break;
		}
		
		if(GameMainController.SharedController.MusicIsOn && unlockEffect.GetComponent<AudioSource>()!=null)
		{
			unlockEffect.GetComponent<AudioSource>().Play();
		}

		unlockEffect.Play();
		
		// The effect plays for a fixed 2 seconds, then it and its sound are stopped and removed.
		yield return new WaitForSeconds(2.0f);
		// A later reward may already have removed this effect for its own.
		if (unlockEffect == null)
		{
			yield break;
		}
		
		unlockEffect.Stop();
		if(unlockEffect.GetComponent<AudioSource>()!=null)
		{
			unlockEffect.GetComponent<AudioSource>().Stop();
		}
		
		Destroy (unlockEffect.gameObject);
	}
}
