/*
 * A board cell that records which player conquered it and takes that player's material as its
 * colour.
 */
using UnityEngine;

public class Hex : MonoBehaviour
{
    public int hexNo;
    public Player ConqueredPlayer { get; private set; }

    private void OnTriggerEnter(Collider other)
    {
    }

        public void SetConquered(Player player)
        {
            ConqueredPlayer = player;
            GetComponent<Renderer>().material = player.GetComponent<Renderer>().material;
        }
}
