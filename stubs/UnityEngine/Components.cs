// Stand-in for the Unity engine (UnityEngine): built-in components. Cameras project with real math;
// Animation, Animator, AudioSource and ParticleSystem keep the state the code sets and reads (a clip plays
// for its length, 0 for a placeholder); colliders are boxes for the ray tests of Physics. Nothing is
// rendered, heard or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Camera

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public float depth;
		public RenderTexture targetTexture { get; set; }

		public static Camera main {
			get {
				foreach (Object tCamera in EngineHost.EnumerateSceneObjects (typeof(Camera)))
					if (((Camera)tCamera).enabled && ((Camera)tCamera).CompareTag ("MainCamera"))
						return (Camera)tCamera;
				return null;
			}
		}

		public static Camera[] allCameras {
			get {
				List<Camera> tList = new List<Camera> ();
				foreach (Object tCamera in EngineHost.EnumerateSceneObjects (typeof(Camera)))
					if (((Camera)tCamera).enabled)
						tList.Add ((Camera)tCamera);
				return tList.ToArray ();
			}
		}

		public float pixelWidth {
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public float pixelHeight {
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect {
			get { return pixelHeight == 0f ? 1f : pixelWidth / pixelHeight; }
		}

		/// <summary>No renderer here: nothing is drawn into the target.</summary>
		public void Render ()
		{
		}

		private float HalfHeightAt (float pDepth)
		{
			return orthographic ? orthographicSize : Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad) * pDepth;
		}

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 tLocal = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float tHalfHeight = HalfHeightAt (tLocal.z);
			if (tHalfHeight == 0f)
				return new Vector3 (0.5f, 0.5f, tLocal.z);
			return new Vector3 ((tLocal.x / (tHalfHeight * aspect) + 1f) * 0.5f, (tLocal.y / tHalfHeight + 1f) * 0.5f, tLocal.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 tViewport = WorldToViewportPoint (position);
			return new Vector3 (tViewport.x * pixelWidth, tViewport.y * pixelHeight, tViewport.z);
		}

		public Vector3 ViewportToWorldPoint (Vector3 position)
		{
			float tHalfHeight = HalfHeightAt (position.z);
			Vector3 tLocal = new Vector3 ((position.x * 2f - 1f) * tHalfHeight * aspect, (position.y * 2f - 1f) * tHalfHeight, position.z);
			return transform.position + transform.rotation * tLocal;
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			return ViewportToWorldPoint (new Vector3 (position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 tNear = ScreenToWorldPoint (new Vector3 (position.x, position.y, nearClipPlane));
			Vector3 tDirection = orthographic ? transform.forward : tNear - transform.position;
			return new Ray (tNear, tDirection);
		}
	}

	#endregion

	#region Animation

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationState
	{
		internal AnimationClip mClip;
		internal bool mPlaying;
		internal float mStartTime;

		public string name { get; internal set; }
		public float speed = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip clip {
			get { return mClip; }
		}

		public float length {
			get { return mClip == null ? 0f : mClip.length; }
		}

		public float time {
			// In this stub, time is Time.time minus the start time, so it ignores speed and cannot
			// be set; in Unity, time advances by speed each frame and can be written.
			get { return mPlaying ? Time.time - mStartTime : 0f; }
		}

		internal bool IsPlaying {
			get {
				if (!mPlaying || Time.time < mStartTime)
					return mPlaying;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
					return true;
				return (Time.time - mStartTime) * Mathf.Abs (speed) < length;
			}
		}
	}

	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState> ();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		internal override Component CloneEngineComponent ()
		{
			Animation tCopy = (Animation)base.CloneEngineComponent ();
			tCopy.mStates = new Dictionary<string, AnimationState> ();
			foreach (AnimationState tState in mStates.Values)
				tCopy.AddClip (tState.mClip, tState.name);
			return tCopy;
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			mStates [newName] = new AnimationState { name = newName, mClip = clip, wrapMode = wrapMode };
		}

		/// <summary>A clip nobody added is a placeholder of length 0.</summary>
		private AnimationState State (string pName)
		{
			AnimationState tState;
			if (!mStates.TryGetValue (pName, out tState)) {
				AnimationClip tClip = new AnimationClip ();
				tClip.name = pName;
				AddClip (tClip, pName);
				tState = mStates [pName];
			}
			return tState;
		}

		private string DefaultName {
			get { return clip != null ? clip.name : "Default Take"; }
		}

		/// <summary>
		/// Here an unknown name makes and returns a placeholder state of length 0, whereas Unity's
		/// indexer gives null.
		/// </summary>
		public AnimationState this [string name] {
			get { return State (name); }
		}

		public AnimationClip GetClip (string name)
		{
			// For a clip that was never added, this stub makes and returns a placeholder, whereas
			// Unity returns null.
			return State (name).mClip;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState tState in mStates.Values)
					if (tState.IsPlaying)
						return true;
				return false;
			}
		}

		public bool IsPlaying (string name)
		{
			AnimationState tState;
			return mStates.TryGetValue (name, out tState) && tState.IsPlaying;
		}

		public bool Play ()
		{
			return Play (DefaultName);
		}

		public bool Play (string animation)
		{
			Stop ();
			// Unity returns false and logs an error when no state has this name. Here a
			// placeholder of length 0 is made and true is returned, so IsPlaying for it is false
			// at once unless the wrapMode it copied loops.
			AnimationState tState = State (animation);
			tState.mPlaying = true;
			tState.mStartTime = Time.time;
			return true;
		}

		public void CrossFade (string animation, float fadeLength)
		{
			// fadeLength is ignored here: the state starts at once and all others stop, whereas
			// Unity blends them over fadeLength seconds.
			Play (animation);
		}

		/// <summary>Starts the state when what plays now has ended.</summary>
		public AnimationState CrossFadeQueued (string animation)
		{
			float tEnd = Time.time;
			foreach (AnimationState tPlaying in mStates.Values)
				if (tPlaying.IsPlaying)
					tEnd = Mathf.Max (tEnd, tPlaying.mStartTime + tPlaying.length / Mathf.Max (Mathf.Abs (tPlaying.speed), 0.0001f));
			AnimationState tState = State (animation);
			tState.mPlaying = true;
			tState.mStartTime = tEnd;
			return tState;
		}

		public void Rewind ()
		{
			foreach (AnimationState tState in mStates.Values)
				if (tState.mPlaying)
					tState.mStartTime = Time.time;
		}

		public void Stop ()
		{
			foreach (AnimationState tState in mStates.Values)
				tState.mPlaying = false;
		}

		public void Stop (string name)
		{
			State (name).mPlaying = false;
		}
	}

	/// <summary>As in Unity, a trigger is a bool parameter that stays set until reset (ResetTrigger or SetBool false); no state machine consumes it here.</summary>
	public class Animator : Behaviour
	{
		private Dictionary<string, bool> mBools = new Dictionary<string, bool> ();

		internal override Component CloneEngineComponent ()
		{
			Animator tCopy = (Animator)base.CloneEngineComponent ();
			tCopy.mBools = new Dictionary<string, bool> (mBools);
			return tCopy;
		}

		public void SetBool (string name, bool value)
		{
			mBools [name] = value;
		}

		public bool GetBool (string name)
		{
			bool tValue;
			return mBools.TryGetValue (name, out tValue) && tValue;
		}

		public void SetTrigger (string name)
		{
			mBools [name] = true;
		}

		public void ResetTrigger (string name)
		{
			mBools [name] = false;
		}
	}

	#endregion

	#region Audio and particles

	public class AudioSource : Behaviour
	{
		private bool mPlaying;
		private float mStartTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		public float volume { get; set; }

		public AudioSource ()
		{
			volume = 1f;
			playOnAwake = true;
		}

		public bool isPlaying {
			get { return mPlaying && (loop || Time.time - mStartTime < (clip == null ? 0f : clip.length)); }
		}

		public void Play ()
		{
			mPlaying = clip != null;
			mStartTime = Time.time;
		}

		/// <summary>
		/// The clip is ignored and isPlaying is left as it was, whereas Unity plays the clip once
		/// through this source.
		/// </summary>
		public void PlayOneShot (AudioClip clip)
		{
		}

		/// <summary>
		/// Pause does the same as Stop here and keeps no play position, whereas Unity keeps the
		/// position for UnPause.
		/// </summary>
		public void Pause ()
		{
			mPlaying = false;
		}

		public void Stop ()
		{
			mPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		private Particle[] mParticles = new Particle[0];
		private bool mPlaying;

		public struct Particle
		{
			public Vector3 position;
			public Color color { get; set; }
		}

		internal override Component CloneEngineComponent ()
		{
			ParticleSystem tCopy = (ParticleSystem)base.CloneEngineComponent ();
			tCopy.mParticles = (Particle[])mParticles.Clone ();
			return tCopy;
		}

		public bool isPlaying {
			get { return mPlaying; }
		}

		public int particleCount {
			get { return mParticles.Length; }
		}

		/// <summary>
		/// Only a flag is set and nothing is emitted, so particleCount changes only through
		/// SetParticles; Unity emits particles while the system plays.
		/// </summary>
		public void Play ()
		{
			mPlaying = true;
		}

		public void Stop ()
		{
			mPlaying = false;
		}

		public int GetParticles (Particle[] particles)
		{
			int tCount = Math.Min (particles.Length, mParticles.Length);
			Array.Copy (mParticles, particles, tCount);
			return tCount;
		}

		public void SetParticles (Particle[] particles, int size)
		{
			mParticles = new Particle[Math.Max (0, size)];
			Array.Copy (particles, mParticles, mParticles.Length);
		}
	}

	#endregion

	#region Renderers

	public class Renderer : Component
	{
		private Material[] mSharedMaterials = new Material[] { new Material () };
		private bool mInstanced;

		public bool enabled = true;

		internal override Component CloneEngineComponent ()
		{
			Renderer tCopy = (Renderer)base.CloneEngineComponent ();
			tCopy.mSharedMaterials = (Material[])mSharedMaterials.Clone ();
			tCopy.mInstanced = false;
			return tCopy;
		}

		public Material sharedMaterial {
			get { return mSharedMaterials.Length > 0 ? mSharedMaterials [0] : null; }
			set { mSharedMaterials = new Material[] { value }; }
		}

		/// <summary>As in Unity, reading material gives this renderer its own copies of its materials.</summary>
		public Material[] materials {
			get {
				if (!mInstanced) {
					for (int i = 0; i < mSharedMaterials.Length; i++)
						if (mSharedMaterials [i] != null)
							mSharedMaterials [i] = new Material (mSharedMaterials [i]);
					mInstanced = true;
				}
				return (Material[])mSharedMaterials.Clone ();
			}
			set {
				mSharedMaterials = (Material[])value.Clone ();
				mInstanced = true;
			}
		}

		public Material material {
			get {
				Material[] tMaterials = materials;
				return tMaterials.Length > 0 ? tMaterials [0] : null;
			}
			set { materials = new Material[] { value }; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	#endregion

	#region Physics

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;

		/// <summary>No simulation here: the force only changes the velocity kept, for a body of mass 1.</summary>
		public void AddForce (Vector3 force, ForceMode mode)
		{
			// ForceMode.Force and ForceMode.Acceleration leave the velocity unchanged here,
			// whereas Unity applies them over its physics step.
			if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
				velocity += force;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		public Transform transform {
			get { return collider == null ? null : collider.transform; }
		}
	}

	/// <summary>A collider is tested as the world-space box around its shape.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		protected virtual Bounds LocalBounds {
			get { return new Bounds (Vector3.zero, Vector3.one); }
		}

		public Bounds bounds {
			get {
				Bounds tLocal = LocalBounds;
				Bounds tWorld = new Bounds (transform.TransformPoint (tLocal.center), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 tCorner = new Vector3 ((i & 1) == 0 ? tLocal.min.x : tLocal.max.x, (i & 2) == 0 ? tLocal.min.y : tLocal.max.y,
						(i & 4) == 0 ? tLocal.min.z : tLocal.max.z);
					tWorld.Encapsulate (transform.TransformPoint (tCorner));
				}
				return tWorld;
			}
		}

		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Physics.RaycastCollider (this, ray, 0f, maxDistance, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		protected override Bounds LocalBounds {
			get { return new Bounds (center, size); }
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		public int direction { get; set; }

		public CapsuleCollider ()
		{
			radius = 0.5f;
			height = 2f;
			direction = 1;
		}

		protected override Bounds LocalBounds {
			get {
				float tLength = Mathf.Max (height, radius * 2f);
				Vector3 tSize = new Vector3 (radius * 2f, radius * 2f, radius * 2f);
				if (direction == 0)
					tSize.x = tLength;
				else if (direction == 1)
					tSize.y = tLength;
				else
					tSize.z = tLength;
				return new Bounds (center, tSize);
			}
		}
	}

	/// <summary>
	/// No mesh is read here: the collider is tested as the unit box from Collider's LocalBounds,
	/// whereas Unity tests against the mesh itself.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast (Ray ray, out RaycastHit hitInfo)
		{
			return Cast (ray, 0f, Mathf.Infinity, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast (ray, 0f, maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast (ray, 0f, maxDistance, layerMask, out hitInfo);
		}

		public static bool SphereCast (Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast (ray, radius, maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Linecast (start, end, out hitInfo, DefaultRaycastLayers);
		}

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Cast (new Ray (start, end - start), 0f, Vector3.Distance (start, end), layerMask, out hitInfo);
		}

		private static bool Cast (Ray pRay, float pRadius, float pMaxDistance, int pLayerMask, out RaycastHit pHit)
		{
			pHit = new RaycastHit ();
			bool tFound = false;
			foreach (Object tObject in EngineHost.EnumerateSceneObjects (typeof(Collider))) {
				Collider tCollider = (Collider)tObject;
				RaycastHit tHit;
				if (tCollider.enabled && (pLayerMask & (1 << tCollider.gameObject.layer)) != 0
				    && RaycastCollider (tCollider, pRay, pRadius, pMaxDistance, out tHit) && (!tFound || tHit.distance < pHit.distance)) {
					pHit = tHit;
					tFound = true;
				}
			}
			return tFound;
		}

		/// <summary>
		/// A sphere cast touches the box where the sphere's centre first comes within the radius of it (a box at an edge
		/// is touched later than one faced square on). From the entry into the enlarged box, the distance along the ray
		/// falls to its least and rises again, so the least is found by golden section and the touch by halving.
		/// </summary>
		private static bool SphereContact (Bounds pBox, Ray pRay, float pRadius, ref float pDistance)
		{
			float tLow = pDistance, tHigh = pDistance + 2f * (pBox.extents.magnitude + pRadius);
			for (int i = 0; i < 60; i++) {
				float tA = tHigh - (tHigh - tLow) * 0.618034f, tB = tLow + (tHigh - tLow) * 0.618034f;
				if (DistanceToBox (pBox, pRay.GetPoint (tA)) <= DistanceToBox (pBox, pRay.GetPoint (tB)))
					tHigh = tB;
				else
					tLow = tA;
			}
			float tNearest = (tLow + tHigh) * 0.5f;
			if (DistanceToBox (pBox, pRay.GetPoint (tNearest)) > pRadius)
				return false;
			float tFrom = pDistance;
			for (int i = 0; i < 60; i++) {
				float tMid = (tFrom + tNearest) * 0.5f;
				if (DistanceToBox (pBox, pRay.GetPoint (tMid)) > pRadius)
					tFrom = tMid;
				else
					tNearest = tMid;
			}
			pDistance = tNearest;
			return true;
		}

		private static float DistanceToBox (Bounds pBox, Vector3 pPoint)
		{
			Vector3 tMin = pBox.min, tMax = pBox.max;
			float tX = Mathf.Max (Mathf.Max (tMin.x - pPoint.x, 0f), pPoint.x - tMax.x);
			float tY = Mathf.Max (Mathf.Max (tMin.y - pPoint.y, 0f), pPoint.y - tMax.y);
			float tZ = Mathf.Max (Mathf.Max (tMin.z - pPoint.z, 0f), pPoint.z - tMax.z);
			return Mathf.Sqrt (tX * tX + tY * tY + tZ * tZ);
		}

		internal static bool RaycastCollider (Collider pCollider, Ray pRay, float pRadius, float pMaxDistance, out RaycastHit pHit)
		{
			pHit = new RaycastHit ();
			Bounds tBounds = pCollider.bounds;
			Bounds tExpanded = tBounds;
			tExpanded.Expand (pRadius * 2f);
			float tDistance;
			if (!pCollider.enabled || !tExpanded.IntersectRay (pRay, out tDistance) || tDistance > pMaxDistance)
				return false;
			if (pRadius > 0f && !SphereContact (tBounds, pRay, pRadius, ref tDistance))
				return false;
			// For a sphere cast this point is where the sphere's centre is at contact, not the
			// touched point on the collider surface that Unity reports. The normal below is also
			// taken from that centre.
			Vector3 tPoint = pRay.GetPoint (tDistance);
			Vector3 tFromCenter = tPoint - tBounds.center;
			Vector3 tNormal = Vector3.zero;
			float tX = Mathf.Abs (tFromCenter.x / Mathf.Max (tBounds.extents.x, 1e-6f));
			float tY = Mathf.Abs (tFromCenter.y / Mathf.Max (tBounds.extents.y, 1e-6f));
			float tZ = Mathf.Abs (tFromCenter.z / Mathf.Max (tBounds.extents.z, 1e-6f));
			if (tX >= tY && tX >= tZ)
				tNormal.x = Mathf.Sign (tFromCenter.x);
			else if (tY >= tZ)
				tNormal.y = Mathf.Sign (tFromCenter.y);
			else
				tNormal.z = Mathf.Sign (tFromCenter.z);
			pHit = new RaycastHit { point = tPoint, normal = tNormal, distance = tDistance, collider = pCollider };
			return true;
		}
	}

	#endregion
}
