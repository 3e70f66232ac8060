/*
 * Base class that turns the first touch, or the left mouse button in the Windows editor, into
 * began, ended, canceled and moved events for CheckTouch, which subclasses override. A subclass
 * calls OnPressStarted to nudge a pressed object down, and the base moves it back up when the
 * press ends or is canceled. DoWait is a coroutine that runs a callback after half a second.
 */
using UnityEngine;
using System.Collections;

public class TouchInputBase : MonoBehaviour
{
    protected enum eTouchEvent { Began, Ended, Canceled, Moved };

    protected GameObject pressedGameObject;

    /// <summary>
    /// A press lowers the object by 0.01 on y and the release raises it by the same amount, so its
    /// position returns to where it was.
    /// </summary>
    protected Vector3 moveButtonVector = new Vector3(0.0f, 0.01f, 0.0f);

	// Use this for initialization
	protected virtual void Start ()
    {
	}

    protected virtual void Update()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                CheckTouch(Input.mousePosition, eTouchEvent.Began);    
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // CheckTouch runs before OnPressEnded, so a subclass still sees pressedGameObject
                // while handling the release.
                CheckTouch(Input.mousePosition, eTouchEvent.Ended);  

                OnPressEnded();
            }
        }
        else 
        {
            // Only touch index 0 is read, and a stationary touch raises no event.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    CheckTouch(Input.GetTouch(0).position, eTouchEvent.Began);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    CheckTouch(Input.GetTouch(0).position, eTouchEvent.Ended);

                    OnPressEnded();
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    CheckTouch(Input.GetTouch(0).position, eTouchEvent.Canceled);

                    OnPressEnded();
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    CheckTouch(Input.GetTouch(0).position, eTouchEvent.Moved);    
                }
            }
        }
    }

    protected virtual void CheckTouch(Vector3 pos, eTouchEvent touchEvent)
    {
    }

    protected void OnPressStarted(GameObject gameObject)
    {
        pressedGameObject = gameObject;

        // With a null argument nothing is moved.
        if (pressedGameObject != null)
        {
            pressedGameObject.transform.position -= moveButtonVector;
        }
    }

    private void OnPressEnded()
    {
        if (pressedGameObject != null)
        {
            pressedGameObject.transform.position += moveButtonVector;

            pressedGameObject = null;
        }
    }

    protected IEnumerator DoWait(System.Action callback)
    {
        yield return new WaitForSeconds(0.5f);

        callback();
    }
}
