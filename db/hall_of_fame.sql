-- The Hall of Fame: one row for each finished sale, posted by SQL_HighScores. Safe to load again.
CREATE DATABASE IF NOT EXISTS hall_of_fame;

CREATE TABLE IF NOT EXISTS hall_of_fame.high_scores (
    id INT AUTO_INCREMENT PRIMARY KEY,
    team_name VARCHAR(255) NOT NULL,
    score INT NOT NULL
);

CREATE USER IF NOT EXISTS 'farmsale'@'localhost' IDENTIFIED BY 'farmsale';
GRANT SELECT, INSERT ON hall_of_fame.high_scores TO 'farmsale'@'localhost';
