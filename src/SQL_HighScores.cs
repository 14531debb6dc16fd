using MySqlConnector;
using UnityEngine;

/// <summary>
/// Posts the team's final score to the Hall of Fame table in MariaDB (schema in db/hall_of_fame.sql).
/// </summary>
public class SQL_HighScores : MonoBehaviour
{
    public string connectionString = "Server=localhost;Database=hall_of_fame;User ID=farmsale;Password=farmsale";
    public TeamNameHolder teamNameHolder;

    public void PostScoresToServer(int score)
    {
        using var connection = new MySqlConnection(connectionString);
        connection.Open();
        using var command = new MySqlCommand("INSERT INTO high_scores (team_name, score) VALUES (@teamName, @score)", connection);
        command.Parameters.AddWithValue("@teamName", teamNameHolder.teamName);
        command.Parameters.AddWithValue("@score", score);
        command.ExecuteNonQuery();
    }
}
