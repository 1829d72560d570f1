/*
 * Spawns bubble prefabs at random points on the y=0 plane inside a rectangle and parents them to
 * this object. Each bubble gets a random rise speed, uniform scale and lifetime. Spawning repeats
 * at a random interval while creatOnAwake is set, and the W key spawns one more. The prefab must
 * carry GameObjectLookAtMainCamera.
 */
using System;
using UnityEngine;

public class BathroomBubbleEmitController : MonoBehaviour {

	public GameObject targetBubblePrefab;
	/// <summary>
	/// Holds the Time.time of the next automatic emit.
	/// </summary>
	private float mEmitDuration;
	private float mLifeTime;
	private float targetScale;
	public Vector4 targetCreatArea;

	public bool creatOnAwake = true;
	public float minDuration = 1.0f;
	public float maxDuration = 2.0f;

	public float minLifeTime = 5.0f;
	public float maxLifeTime = 8.0f;

	public float minTargetScale = 0.1f;
	public float maxTargetScale = 0.3f;

	public float minTargetMoveSpeed = 0.3f;
	public float maxTargetMoveSpeed = 0.8f;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {

		// mEmitDuration starts at 0, so the first Update emits at once.
		if (creatOnAwake && mEmitDuration < Time.time)
		{
			// With Time.time 10 and the default 1..2 range, the next emit comes between 11 and 12.
			mEmitDuration = UnityEngine.Random.Range(minDuration, maxDuration) + Time.time;
			EmitBubble();
		}

		if (Input.GetKeyDown(KeyCode.W ))
		{
			EmitBubble();
		}
	}

	void EmitBubble()
	{
		// targetCreatArea packs the x range in x,y and the z range in z,w; (-2,2,0,3) gives x in
		// [-2,2] and z in [0,3].
		float targetCreatAreaX = UnityEngine.Random.Range(targetCreatArea.x, targetCreatArea.y);
		float targetCreatAreaZ = UnityEngine.Random.Range(targetCreatArea.z, targetCreatArea.w);
		Vector3 targetCreatPosition = new Vector3(targetCreatAreaX, 0, targetCreatAreaZ);
		// The position is world space, and assigning transform.parent afterwards keeps that world
		// position.
		GameObject currentBubble = Instantiate(targetBubblePrefab, targetCreatPosition, Quaternion.identity) as GameObject;
		currentBubble.transform.parent = transform;

		GameObjectLookAtMainCamera targetLookAtController =currentBubble.GetComponent<GameObjectLookAtMainCamera>();
		// GetComponent returns null if the prefab lacks this component, and this line then throws.
		targetLookAtController.mMoveSpeed = UnityEngine.Random.Range(minTargetMoveSpeed, maxTargetMoveSpeed);

		targetScale = UnityEngine.Random.Range(minTargetScale,maxTargetScale);
		currentBubble.transform.localScale = Vector3.one*targetScale;

		mLifeTime = UnityEngine.Random.Range(minLifeTime, maxLifeTime);
		// The bubble is destroyed after its lifetime even if a tap has already deactivated it.
		Destroy(currentBubble, mLifeTime);
	}
}
