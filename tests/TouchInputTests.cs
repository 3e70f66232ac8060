/*
 * Uses a small TouchInputBase subclass to check that only the first touch of each frame reaches
 * CheckTouch, and that a press started on Began lowers the object by 0.01 until an Ended or
 * Canceled touch raises it back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Constants;

// TouchInputBase, the base of scene scripts that read touches.
public class TouchInputTests
{
    class PressScript : TouchInputBase
    {
        public readonly List<string> Events = new List<string>();

        protected override void CheckTouch(Vector3 pos, eTouchEvent touchEvent)
        {
            // Records the phase with the x position, so the test can tell which touch arrived.
            Events.Add(touchEvent + " " + pos.x);
            if (touchEvent == eTouchEvent.Began)
            {
                OnPressStarted(gameObject);
            }
        }
    }

    static void Touch(TouchPhase phase, float x)
    {
        // A second touch in the Began phase at x 0 is always present; the absence of "Began 0"
        // from Events shows that it is ignored.
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, 5) }, new Touch { phase = TouchPhase.Began } };
        GameHost.Frames(1);
    }

    [Fact]
    public void FirstTouchReachesCheckTouchAndThePressSinksAndLiftsTheObject()
    {
        GameHost.Load(MENU_SCENE);
        var button = new GameObject("Button");
        var script = button.AddComponent<PressScript>();
        button.transform.position = new Vector3(1, 2, 3);
        GameHost.Frames(1);

        Touch(TouchPhase.Began, 10);
        // Began lowers y from 2 to 1.99, Moved leaves it there, and Ended restores 2.
        Assert.Equal(1.99f, button.transform.position.y, 4);
        Touch(TouchPhase.Moved, 11);
        Touch(TouchPhase.Ended, 12);
        Assert.Equal(2f, button.transform.position.y, 4);
        Touch(TouchPhase.Began, 13);
        Touch(TouchPhase.Canceled, 14);
        // A Canceled touch restores the height just as Ended does.
        Assert.Equal(2f, button.transform.position.y, 4);

        Assert.Equal(new[] { "Began 10", "Moved 11", "Ended 12", "Began 13", "Canceled 14" }, script.Events);
    }
}
