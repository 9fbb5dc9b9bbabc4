/*
 * Pans and zooms a RectTransform view. mouseDown, called from an input event, starts a drag and
 * detects double clicks. Update applies wheel and key zoom and, while dragging, moves the view by
 * each frame's mouse delta until a button is released. setScale clamps every zoom to the slider's
 * range and keeps the slider showing the current scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class ScriptorDrag : MonoBehaviour
{
    public RectTransform moveTransform;
    public StickerManager sm;
    private bool isDragging;
    /// <summary>
    /// Holds the mouse position of the previous drag frame, or of the previous click, so it serves
    /// both as the drag origin and as the double-click reference point.
    /// </summary>
    private Vector3 initialMouse;

    public Slider zoomSlider;

    private float scaleValue = 1.0f;

    private float doubleClickStart;//When did the last click start?

    private bool pauseSlider;

    private void Start()
    {
        // Starts at the middle of the slider's range; for a range of 0.5 to 2 that is 1.25.
        setScale(0.5f * (zoomSlider.maxValue + zoomSlider.minValue));
    }


    public void mouseDown()
    {
        isDragging = true;
        float distDoublePointsSquared = (Input.mousePosition - initialMouse).sqrMagnitude;
        initialMouse = Input.mousePosition;
        Debug.Log(distDoublePointsSquared);
        // A second press within the double-click time and less than about 14 pixels away (squared
        // distance under 200) opens the popup sticker.
        if (Time.time - doubleClickStart < InputExtensions.doubleClickTime && distDoublePointsSquared < (10 * 10) * 2)
        {
            doubleClickStart = -1;//Spamming clicks could repeatedly trigger this otherwise, potentially opening a bunch of child windows.
            sm.popUpSticker.lineExistsAfterPopup = false;
            sm.popUpSticker.PopupAtMouse();
        }
        else
        {
            doubleClickStart = Time.time;
        }
    }

    void Update()
    {
        if (!isDragging)
        {
            float wheelDelta = Input.mouseScrollDelta.y;
            if(wheelDelta != 0)
            {
                // Each wheel notch zooms by 1 percent; a delta of 3 gives a factor of about
                // 1.0303.
                setScale(scaleValue * Mathf.Pow(1.01f, wheelDelta));
            }
        }
        // The +/- keys zoom only when no InputField has focus, so typing those characters into a
        // field does not zoom.
        if(sm.eventSystem.currentSelectedGameObject == null || sm.eventSystem.currentSelectedGameObject.GetComponent<InputField>() == null)
        {
            if (Input.GetKeyDown(KeyCode.Equals))
            {
                setScale(scaleValue * 1.1f);
            }
            if (Input.GetKeyDown(KeyCode.Minus))
            {
                setScale(scaleValue / 1.1f);
            }
        }

        if (!isDragging)
        {
            return;
        }

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            isDragging = false;
            return;
        }

        Vector3 newPos = Input.mousePosition;
        // initialMouse briefly holds this frame's delta, then becomes the new position for the
        // next frame.
        initialMouse = newPos - initialMouse;

        moveTransform.position += initialMouse;
        initialMouse = newPos;
    }

    public void setScaleFromSlider(Slider theSlider)
    {
        // While the slider drives the change, setScale does not write the value back to the
        // slider.
        pauseSlider = true;
        setScale(theSlider.value);
        pauseSlider = false;
    }

    private void setScale(float newScale)
    {
        newScale = Mathf.Clamp(newScale, zoomSlider.minValue, zoomSlider.maxValue);

        // Scaling the anchored position by the same ratio as the content keeps the point under the
        // anchor fixed while zooming.
        moveTransform.anchoredPosition = moveTransform.anchoredPosition * newScale / scaleValue;
        moveTransform.transform.localScale = Vector3.one * newScale;

        scaleValue = newScale;

        if (!pauseSlider)
        {
            zoomSlider.value = newScale;
        }
    }
}
