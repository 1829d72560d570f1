using UnityEngine;

/// <summary>
/// The bathroom's check list: the same list as the clinic's cure list (GameHospitalCureListData), over the five
/// washing steps: a check mark on each step done and a progress bar of the whole wash.
/// </summary>
[AddComponentMenu("Game/Bathroom/Bathroom Check List Data")]
public class GameUIBathroomCheckListData : GameHospitalCureListData
{
}
