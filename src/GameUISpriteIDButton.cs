/*
 * Sprite button with a GameButtonId; click handlers read the id only by casting to
 * IGameUIButtonIdentifier.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID)")]
public class GameUISpriteIDButton : TallenorUISpriteButton, IGameUIButtonIdentifier {
  public GameButtonId buttonId;

  GameButtonId IGameUIButtonIdentifier.ButtonId {
    get {
      return buttonId;
    }
  }
}
