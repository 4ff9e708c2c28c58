/*
 * Makes UI buttons follow the pointer. Hovering selects the button, and losing selection clears
 * its hover look. A press fires its click at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonHandler : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IDeselectHandler
{

    public void OnDeselect(BaseEventData eventData)
    {
        GetComponent<Selectable>().OnPointerExit(null);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(GetComponent<Button>()!=null)
        {
            GetComponent<Button>().onClick.Invoke();
            // Clears input state for the rest of this frame, so the same press is not read again
            // as axis or key input.
            Input.ResetInputAxes();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GetComponent<Selectable>().Select();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
