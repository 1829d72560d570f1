/// <summary>
/// Obstacle kinds reported when the puppy touches them; bones disappear, and tutorial stops report
/// only during the first race.
/// </summary>
public enum GameRaceObstacleId
{
	Obstacle_Bone,
	Obstacle_Bridge,
	Obstacle_Finished,
	Obstacle_Hurdles,
	Obstacle_Tutorial_01,
	Obstacle_Tutorial_02,
	Obstacle_Tutorial_03,
	Obstacle_Tutorial_04
}
