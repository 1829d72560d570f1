using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// A button drawn by one UISprite (target: the sprite on its GameObject, else the first in its children).
	/// Pressed shows contentData.pressedSprite, or scales the sprite when the data has no pressed sprite.
	/// </summary>
	public class TallenorUISpriteButton : TallenorUIWidget<TallenorUISpriteButtonData>
	{
		#region Fields

		[SerializeField]
		protected UISprite target;

		private bool mScaledDown;
		private Vector3 mUnpressedScale = Vector3.one;

		#endregion

		#region Init

		/// <summary>Finds the target sprite; data without a normal sprite takes the sprite the target shows.</summary>
		protected override void Init ()
		{
			base.Init ();
			target = FindTargetSprite (target);
			if (target == null)
				return;
			if (contentData == null)
				contentData = new TallenorUISpriteButtonData ();
			if (string.IsNullOrEmpty (contentData.normalSprite))
				contentData.normalSprite = target.spriteName;
		}

		protected override UIWidget TargetWidget {
			get { return target; }
		}

		#endregion

		#region Pressed look

		protected override void UpdatePressedLook ()
		{
			if (target == null || contentData == null)
				return;
			if (!string.IsNullOrEmpty (contentData.pressedSprite)) {
				target.spriteName = Pressed ? contentData.pressedSprite : contentData.normalSprite;
				return;
			}
			// The scale at the moment of the press is restored on release, so a scale set elsewhere
			// while the button is up is kept.
			Transform tTrans = target.transform;
			if (Pressed && !mScaledDown) {
				mUnpressedScale = tTrans.localScale;
				tTrans.localScale = mUnpressedScale * contentData.pressedScale;
				mScaledDown = true;
			} else if (!Pressed && mScaledDown) {
				tTrans.localScale = mUnpressedScale;
				mScaledDown = false;
			}
		}

		#endregion
	}
}
