/*
 * When any collider enters its trigger, an obstacle takes one health from the player, makes the
 * player sprite blink and makes its own child sprites fully transparent.
 */
using System.Collections;
using UnityEngine;

public class ObstacleLogic : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        GameLogic.ReduceHealth();
        StartCoroutine(HurtAnimation());

        // The obstacle object and its collider stay in place; only its sprites are hidden, set to
        // black with alpha 0.
        var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (var sprite in sprites)
        {
            sprite.color = new Color(0, 0, 0, 0f);
        }
    }

    /// <summary>
    /// Turns the player's alpha off and on three times, keeping the RGB values captured at the
    /// start. There are five 0.15-second waits, 0.75 seconds in all, and they run on scaled time,
    /// so the blinking freezes while the game is paused.
    /// </summary>
    private IEnumerator HurtAnimation()
    {
        var color = Player.PlayerSprite.color;

        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 0f);
        yield return new WaitForSeconds(0.15f);
        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 255f);

        yield return new WaitForSeconds(0.15f);

        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 0f);
        yield return new WaitForSeconds(0.15f);
        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 255f);
        
        yield return new WaitForSeconds(0.15f);
        
        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 0f);
        yield return new WaitForSeconds(0.15f);
        Player.PlayerSprite.color = new Color(color.r, color.g, color.b, 255f);
    }
}
