/*
 * Switch-style sprite button with a GameButtonId, readable only by casting to
 * IGameUIButtonIdentifier.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID) - Switch")]
public class GameUISwitchSpriteIDButton : TallenorUISwitchSpriteButton, IGameUIButtonIdentifier {
  public GameButtonId buttonId;

  GameButtonId IGameUIButtonIdentifier.ButtonId {
    get {
      return buttonId;
    }
  }
}
