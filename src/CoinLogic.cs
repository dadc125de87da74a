/*
 * Adds a coin and destroys this object whenever any 2D collider enters its trigger.
 */
using UnityEngine;

public class CoinLogic : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        GameLogic.AddCoin();
        Destroy(gameObject);
    }
}
