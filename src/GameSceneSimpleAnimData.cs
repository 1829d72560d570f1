using System;

/// <summary>
/// One idle step of a character: the clip to play and the sound that goes with it (a Resources path; empty for
/// none).
/// </summary>
[Serializable]
public class GameSceneSimpleAnimData
{
	public string TargetAnimName = string.Empty;

	public string TargetAudionName = string.Empty;
}
