using UnityEngine;

public class JumpOnTrigger : MonoBehaviour
{
    /// <summary>
    /// When the player enters, plays this object's audio and sets the bot's eye to safe.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            audio.Play();
            BotControl.SetSafe(true);
        }
    }
}
