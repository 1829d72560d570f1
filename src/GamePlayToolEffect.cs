using UnityEngine;
using System.Collections;

/// <summary>
/// The working effect a clinic tool plays on the puppy once it is in place (the stethoscope's heartbeat):
/// the effect object shows, its animation, particles and sound play, and the routine ends when the effect is
/// over (GameUIDragDropItem.SelfPlayToolEffect; the clinic waits on it).
/// </summary>
[AddComponentMenu("Game/UI/Play Tool Effect")]
public class GamePlayToolEffect : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Shown while the effect plays; it may carry an Animation and particles.
	/// </summary>
	public GameObject effectObj;

	/// <summary>
	/// The clip the effect's Animation plays; empty: its default clip, or else the clip named after the tool.
	/// </summary>
	public string effectAnimName = string.Empty;

	public AudioClip effectAudio;

	/// <summary>
	/// The least time the effect lasts; a longer clip lasts its own length.
	/// </summary>
	public float effectDuration = 2f;

	#endregion

	#region Effect

	public IEnumerator PlayToolEffect(GameItemId pItemId)
	{
		float tDuration = effectDuration;
		ParticleSystem[] tParticles = null;
		if (effectObj != null)
		{
			effectObj.SetActive(true);
			Animation tAnimation = effectObj.GetComponent<Animation>();
			if (tAnimation != null)
			{
				string tClipName = effectAnimName;
				if (string.IsNullOrEmpty(tClipName))
				{
					tClipName = tAnimation.clip != null ? tAnimation.clip.name : pItemId.ToString();
				}
				tAnimation.Play(tClipName);
				tDuration = Mathf.Max(tDuration, tAnimation[tClipName].length);
			}
			tParticles = effectObj.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem tParticle in tParticles)
			{
				tParticle.Play();
			}
		}
		if (effectAudio != null && GameMainController.SharedController != null && GameMainController.SharedController.MusicIsOn)
		{
			NGUITools.PlaySound(effectAudio);
		}

		yield return new WaitForSeconds(tDuration);

		if (tParticles != null)
		{
			foreach (ParticleSystem tParticle in tParticles)
			{
				if (tParticle != null)
				{
					tParticle.Stop();
				}
			}
		}
		if (effectObj != null)
		{
			effectObj.SetActive(false);
		}
	}

	#endregion
}
