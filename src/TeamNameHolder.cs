using UnityEngine;

/// <summary>
/// Holds the name typed into the team-name field. CharacterSelector unlocks Ready only once it is
/// non-empty, and SQL_HighScores posts it with the score.
/// </summary>
public class TeamNameHolder : MonoBehaviour
{
    public string teamName;
}
