using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each instance keeps its own flash start time, so each flashing element needs its own GuiHelper.
/// </summary>
public class GuiHelper
{
    //Action
    public System.Action ActionCallback;
    
    //Time when the flash started, used in the function Flash()
    private FloatClass _floatClass = new FloatClass();

    private static float _flashTime = 0.3f;

    //Flash: Function to deal the flash progressively
    public void Flash(Func<bool> callback1, System.Action callback2)
    {
        //Deal the opacity
        Color LColor = GUI.color;
        
        // A value of 0 means no flash is running.
        if (_floatClass.FloatValue > 0)
        {
            float dt = Time.time - _floatClass.FloatValue;
            
            if (dt > _flashTime)
            {
                //Restart the value by no flash
                _floatClass.FloatValue = 0.0f;
            }

            //Slowly from 0 to 1 and backwards
            float lAlphaFadeValue = (Mathf.Sin((dt + 0.78f) * 10) + 1) / 2;
            
            // Worked numbers: at dt = 0, sin(7.8) is about 1, so alpha is about 1; at dt = 0.3,
            // sin(10.8) is about -0.98, so alpha is about 0.01. Blue stays at 1 while the other
            // channels fade.
            GUI.color = new Color(lAlphaFadeValue, lAlphaFadeValue, 1, lAlphaFadeValue);//R,G,B, Opacity = 1: totally visible. Opacity = 0: invisible. Sides: Flash
            
            /**************** START 2: FOR ANIMATIONS (1TIME) ****************/
            
            //Execute the end-of-flash callback
            if (_floatClass.FloatValue == 0)
            {
                // Runs once per flash, on the frame the 0.3 s elapse, because the start time was
                // reset to 0 just above.
                callback2();
            }
            /***************** END 2: FOR ANIMATIONS (1TIME) *****************/
        }
        
        // Checked on every call; while it stays true the start time is renewed each frame and the
        // flash keeps restarting.
        if (callback1())//Start the flash when the condition is true
        {
            _floatClass.FloatValue = Time.time;//To deal the Flash function
        }

        GUI.color = LColor;
    }

    //Wait some time (use Time.realtimeSinceStartup if game is pause)
    //The callback is not going to be executed until X seconds SINCE SPAWING
    //So no matter if exits or not in the loop because the callback was SPAWNED and in the counter you can force to exit the loop and the callback will execute; Now you can solve the pause problem too
    public static IEnumerator WaitTime_OLD(float inTime, Action callback)
    {
        bool firstTime = true;

        float t = 0;
        while (t < 1)
        {
            yield return null;
            // Scaled frame time is divided by inTime, so the loop ends after about inTime seconds
            // of game time and stalls while Time.timeScale is 0.
            t += Time.deltaTime / inTime;
        }

        if (firstTime)
        {
            firstTime = false;

            //For 2 reasons:
            //    (1) Because outside of this class you call as GNOT.WaitTime(5, (action1));  and wait for the 5 seconds to execute action//t is for 5 seconds
            //    (2) Because to execute the action will be need OTHER coroutine that here will be execute THE EXACT SECONDS
            callback();
        }
    }


    //The same than WaitTime_OLD but the callback is executed since called the function
    public static IEnumerator WaitTime(float inTime, Action callback)
    {
        //Return: Pause the execution
        yield return new WaitForSeconds(inTime);

        // WaitForSeconds uses scaled time, so a pause with Time.timeScale at 0 also delays this; a
        // null callback throws here.
        callback();
    }
}
