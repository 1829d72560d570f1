using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// A touchable UI widget showing contentData on a target widget. The UI toolkit's OnPress and OnClick
	/// messages to its GameObject raise onWidgetPressed and onWidgetClicked (not while the component is
	/// disabled); the widget does not change its own look on a press: the listeners set Pressed.
	/// </summary>
	public abstract class TallenorUIWidget<T> : MonoBehaviour where T : TallenorUIWidgetData
	{
		#region Fields

		[SerializeField]
		protected T contentData;

		private bool mPressed;

		public event Action<TallenorUIWidget<T>> onWidgetClicked;
		public event Action<TallenorUIWidget<T>, bool> onWidgetPressed;

		#endregion

		#region Init

		void Awake ()
		{
			Init ();
		}

		/// <summary>Called from Awake: finds the target widget.</summary>
		protected virtual void Init ()
		{
		}

		/// <summary>The widget that shows contentData; null when there is none.</summary>
		protected abstract UIWidget TargetWidget { get; }

		/// <summary>The sprite that shows the button: the one given, else one on this object or under it (warned when none).</summary>
		protected UISprite FindTargetSprite (UISprite pTarget)
		{
			if (pTarget == null)
				pTarget = GetComponent<UISprite> ();
			if (pTarget == null)
				pTarget = GetComponentInChildren<UISprite> ();
			if (pTarget == null)
				Debug.LogWarning (GetType ().Name + " '" + name + "': no UISprite to show the button.");
			return pTarget;
		}

		#endregion

		#region Properties

		/// <summary>The draw depth of the target widget (0 when there is none).</summary>
		public virtual int Depth {
			get { return TargetWidget != null ? TargetWidget.depth : 0; }
			set {
				if (TargetWidget != null)
					TargetWidget.depth = value;
			}
		}

		/// <summary>The pressed look; setting it updates the target.</summary>
		public bool Pressed {
			get { return mPressed; }
			set {
				mPressed = value;
				UpdatePressedLook ();
			}
		}

		/// <summary>Shows the look of the current Pressed state on the target.</summary>
		protected abstract void UpdatePressedLook ();

		#endregion

		#region UI toolkit messages

		void OnPress (bool pIsDown)
		{
			if (!enabled)
				return;
			Action<TallenorUIWidget<T>, bool> tHandler = onWidgetPressed;
			if (tHandler != null)
				tHandler (this, pIsDown);
		}

		void OnClick ()
		{
			if (!enabled)
				return;
			OnWidgetClick ();
			Action<TallenorUIWidget<T>> tHandler = onWidgetClicked;
			if (tHandler != null)
				tHandler (this);
		}

		/// <summary>What the widget itself does on a click, before onWidgetClicked is raised.</summary>
		protected virtual void OnWidgetClick ()
		{
		}

		#endregion
	}
}
