/*
 * Tints an optional Graphic and an optional TMP text with the hover colour when the pointer enters
 * and with the normal colour when it leaves, using the EventSystem pointer callbacks. Each target
 * is checked before use, so either can be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonColour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Graphic graphicTarget;
    public TMP_Text tmpTarget;

    public Color normal = Color.white;
    public Color hover = Color.red;

    Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    /// <summary>
    /// Resets the colours when the object is disabled, because a button hidden while hovered gets
    /// no exit event and would otherwise reappear tinted.
    /// </summary>
    void OnDisable()
    {
        if(graphicTarget) graphicTarget.color = normal;
        if(tmpTarget) tmpTarget.color = normal;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(graphicTarget) graphicTarget.color = hover;
        if(tmpTarget) tmpTarget.color = hover;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if(graphicTarget) graphicTarget.color = normal;
        if(tmpTarget) tmpTarget.color = normal;
    }
}
