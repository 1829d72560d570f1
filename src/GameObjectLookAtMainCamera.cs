/*
 * Makes the object rise in world space at mMoveSpeed, which defaults to 0 until set, while easing
 * its rotation toward the camera. GetTapMessage spawns a particle burst and deactivates the
 * object.
 */
using UnityEngine;

public class GameObjectLookAtMainCamera : MonoBehaviour {

	public Transform mCameraTrans;
	public GameObject selfExplosionPrefab;
	public float mLookAtSpeed = 20.0f;
	public float mMoveSpeed{get;set;}
	

	// Use this for initialization
	void Start ()
	{
		// A camera assigned in the inspector wins; otherwise Camera.main is used.
		if (mCameraTrans != null)
			return;
		
		mCameraTrans = Camera.main.transform;
		
	}
	
	// Update is called once per frame
	void Update () {

		transform.Translate(Vector3.up * mMoveSpeed * Time.deltaTime, Space.World);

		Vector3 dir = mCameraTrans.position - transform.position;
		float sqrMag = dir.sqrMagnitude;
		// Skips turning within 0.1 units, where the direction is near zero.
		if (sqrMag > 0.01f)
		{
			Quaternion rot = Quaternion.LookRotation(dir);
			// With speed 20 and a 0.016 s frame, t is 0.32; the clamp caps t at 1 on long frames.
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, Mathf.Clamp01(mLookAtSpeed * Time.deltaTime));
		}
	}

	public void GetTapMessage()
	{
		GameObject selfEmplosion = Instantiate(selfExplosionPrefab, transform.position, Quaternion.identity) as GameObject;
		selfEmplosion.GetComponent<ParticleSystem>().Play();
		Destroy(selfEmplosion, 1);

		gameObject.SetActive(false);
	}
}
