using System;
using MySqlConnector;
using UnityEngine;
using Xunit;

public class HighScoresTests
{
    [Fact]
    public void PostScoresToServerStoresTheTeamNameAndScore()
    {
        Engine.Reset();
        TeamNameHolder holder = new GameObject("team name").AddComponent<TeamNameHolder>();
        holder.teamName = "Reds " + Guid.NewGuid();
        SQL_HighScores highScores = new GameObject("high scores").AddComponent<SQL_HighScores>();
        highScores.teamNameHolder = holder;

        highScores.PostScoresToServer(1234);

        using MySqlConnection connection = new MySqlConnection(highScores.connectionString);
        connection.Open();
        using MySqlCommand command = new MySqlCommand("SELECT score FROM high_scores WHERE team_name = @team", connection);
        command.Parameters.AddWithValue("@team", holder.teamName);
        Assert.Equal(1234, Convert.ToInt32(command.ExecuteScalar()));
    }
}
