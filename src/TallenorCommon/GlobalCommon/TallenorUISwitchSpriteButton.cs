using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// A two-state sprite button: each click turns it on or off (before onWidgetClicked is raised, so the
	/// listeners read the new state), and its UISprite shows the state's sprite, up or pressed.
	/// </summary>
	public class TallenorUISwitchSpriteButton : TallenorUIWidget<TallenorUISwitchSpriteButtonData>
	{
		#region Fields

		[SerializeField]
		protected UISprite target;

		public bool isOn = true;

		#endregion

		#region Init

		protected override void Init ()
		{
			base.Init ();
			target = FindTargetSprite (target);
			if (target == null)
				return;
			if (contentData == null)
				contentData = new TallenorUISwitchSpriteButtonData ();
			UpdatePressedLook ();
		}

		protected override UIWidget TargetWidget {
			get { return target; }
		}

		#endregion

		#region State

		public bool IsOn {
			get { return isOn; }
			set {
				isOn = value;
				UpdatePressedLook ();
			}
		}

		protected override void OnWidgetClick ()
		{
			IsOn = !isOn;
		}

		protected override void UpdatePressedLook ()
		{
			if (target == null || contentData == null)
				return;
			string tUp = isOn ? contentData.onSprite : contentData.offSprite;
			string tPressed = isOn ? contentData.onPressedSprite : contentData.offPressedSprite;
			string tShown = Pressed && !string.IsNullOrEmpty (tPressed) ? tPressed : tUp;
			if (!string.IsNullOrEmpty (tShown))
				target.spriteName = tShown;
		}

		#endregion
	}
}
