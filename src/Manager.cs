/*
 * Holds the state shared by the scene's scripts: a 5-by-10 grid of each team's bases and the
 * players list, both filled by PlayerManager, plus the red and blue football score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{

    public GameObject[,] teamBase = new GameObject[5, 10];
    [HideInInspector]
    public List<PlayerManager> players = new List<PlayerManager>();

    public Text scoreText;
    public GameObject ball;

    int redScore;
    int blueScore;

    /// <summary>
    /// True means red scored, false means blue scored.
    /// </summary>
    public void FootballGoal(bool redScored)
    {
        if (redScored)
        {
            redScore++;
        }
        else
        {
            blueScore++;
        }
        scoreText.text = redScore + " : " + blueScore;
        // After each goal, a new ball is spawned at the controller's position.
        Instantiate(ball, transform.position, Quaternion.identity);
    }

}
