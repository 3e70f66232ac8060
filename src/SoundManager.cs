/*
 * Static sound helpers. Clicks and game-over play one-shot clips through the GameManager's audio
 * source, gated by DBSound. Background music plays on the audio source of the object named
 * StartGameObject, gated by DBMusic. Init must run before the one-shot helpers are used.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	// ===========================================================
	// Fields
	// ===========================================================
    static GameManager gameManager = null;
  
    public static void Init(GameManager gameMan)
    {
        gameManager = gameMan;
    }

    public static void OnClick() 
    {
        if(DBSound.PlaySound) 
        {
            gameManager.audio.PlayOneShot(gameManager.clickAudio);
        }
    }

    public static void OnGameOver() 
    {
        if (DBSound.PlaySound)
        {
            gameManager.audio.PlayOneShot(gameManager.gameOverAudio);
        }
    }

    public static void PlayBackgroundMusic()
    {
        if (DBMusic.PlayMusic)
        {
            // The object is looked up by name on each call; if it is missing, nothing plays.
            GameObject audioGameObject = GameObject.Find("StartGameObject");

            if (audioGameObject != null)
            {
                audioGameObject.audio.playOnAwake = true;
                audioGameObject.audio.loop = true;

                // A zero delay starts playback at once, and loop keeps it repeating until
                // StopBackgroundMusic.
                audioGameObject.audio.PlayDelayed(0);
            }
        }
    }

    public static void StopBackgroundMusic()
    {
        GameObject audioGameObject = GameObject.Find("StartGameObject");

        if (audioGameObject != null)
        {
            audioGameObject.audio.Stop();
        }
    }
}
