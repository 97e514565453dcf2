/*
 * Holds one player's match record and ranks players by points, highest first, so sorting a list of
 * them gives a leaderboard order.
 */
using UnityEngine;

[System.Serializable]
public class Player:System.IComparable<Player>
{
    //------------------------------------------------------------------------
    // Variables
    //------------------------------------------------------------------------

    public int playerID;
    public string name;
    public int teamID;
    public int kills;
    public int points;
    public int deaths;
    public GameObject instance;

    //------------------------------------------------------------------------
    // Methods
    //------------------------------------------------------------------------

    //------------------------------------------------------------------------
    public int CompareTo(Player otherPlayer)
    {
        // Returns 1 when this player has fewer points, so Sort places higher scores first; for
        // example, 10 against 7 gives -1 and 10 comes first. Ties return 0, and kills and deaths
        // play no part.
        if (this.points < otherPlayer.points)
        {
            return 1;
        }
        else if (this.points > otherPlayer.points)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
