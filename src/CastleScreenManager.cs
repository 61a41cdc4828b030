/*
 * Catches pointer input on the castle screen. Drags move MainCamera and scrolls zoom it, and a
 * click sends OnClick to the collider under the pointer on clickLayer. Enabling the edit-menu
 * variant switches the camera, the lighting and the castles into edit mode and publishes the mode
 * through the static isEdit.
 */
using UnityEngine;

public class CastleScreenManager : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IPointerClickHandler,
                       UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler, UnityEngine.EventSystems.IScrollHandler
{

    public bool editMenu;

    public LayerMask clickLayer;

    /// <summary>
    /// Static, so it holds the editMenu value of whichever instance was enabled last.
    /// </summary>
    public static bool isEdit;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// True from drag start to drag end; a click reported while it is set is ignored.
    /// </summary>
    private bool isDrag;
    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        MainCamera.drag(data.delta);
        isDrag = true;
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        MainCamera.drag(data.delta);
    }

    public void OnScroll(UnityEngine.EventSystems.PointerEventData eventData)
    {
        MainCamera.scroll(eventData.scrollDelta);
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        isDrag = false;
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData data)
    {

    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data)
    {
        // Clicks during a two-finger touch are ignored.
        if (Input.touchCount == 2)
            return;
        if (isDrag || MultiplayerSocial.instance.isView())
            return;
        // The Vector2 conversion drops the z of ScreenToWorldPoint, leaving a 2D point for
        // OverlapPoint.
        Vector2 pos = Camera.main.ScreenToWorldPoint(data.position);
        Collider2D col = Physics2D.OverlapPoint(pos, clickLayer.value);
        if (col != null)
        {
            // DontRequireReceiver lets a collider with no OnClick handler pass without an error.
            col.SendMessageUpwards("OnClick", SendMessageOptions.DontRequireReceiver);
            return;
        }
    }

    private void OnEnable()
    {
        isEdit = editMenu;
        if (editMenu)
        {
            MainCamera.resetSize();
            Sun.setMode(1);
            Globals.castles.toEditMenu();
        }
    }
}
