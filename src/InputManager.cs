/*
 * Polls Unity input once per frame and publishes it as MouseState flags, mouse positions and two
 * eased axes. Update runs in a fixed order: clicks are cleared, buttons and wheel recorded, then
 * UpdateMultiClicks reads the click flags just added, so it has to follow UpdateMouseButtons. Each
 * axis is reduced to -1, 0 or 1 and handed to a FadeUtility, so HorizontalAxis and VerticalAxis
 * ease toward that value instead of following the raw input.
 */
using UnityEngine;

public class InputManager : MonoSingleton<InputManager>
{
    FadeUtility _hFade;
    FadeUtility _vFade;
    public float HorizontalAxis { get { return _hFade.Value; } }
    public float VerticalAxis { get { return _vFade.Value; } }
    /// <summary>
    /// Uses a .02 threshold, while UpdateAxes uses .01, so a raw value of .015 still moves the
    /// eased axis but reports inactive.
    /// </summary>
    public bool HorizontalActive { get { return Mathf.Abs(Input.GetAxis("Horizontal")) > .02f; } }
    public bool VerticalActive { get { return Mathf.Abs(Input.GetAxis("Vertical")) > .02f; } }
    public float DoubleClickDelay = .24f;
    public bool ClickOnMouseUp = false;
    public Vector3 MousePlanar;
    public Vector3 MouseScreen;
    public Vector3 MouseWorld;
    float _rDoubleTime = 0;
    int _rClicks = 0;
    float _lDoubleTime = 0;
    int _lClicks = 0;
    void Awake() {
        VerifySingleton(this, false);
        MouseState.Init();
        _hFade = new FadeUtility(this, 2);
        _vFade = new FadeUtility(this, 2);
    }
    void Update() {
        MouseState.ClearClicks();
        UpdateMouseButtons();
        UpdateWheel();
        UpdateMultiClicks();
        UpdateMousePosition();
        UpdateAxes();
    }
    void UpdateMousePosition() {
        MouseScreen = Input.mousePosition;
       
        MouseWorld = Camera.main.ScreenToWorldPoint(MouseScreen);
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only layer 8 is hit; if the ray misses within 1000 units, MousePlanar keeps its previous
        // value.
        int layerMask = 1 << 8;
        if (Physics.Raycast(ray, out hitInfo, 1000f, layerMask))
            MousePlanar = hitInfo.point;
    }
    void UpdateAxes() {
        int horiz = 0;
        float goalHoriz = Input.GetAxis("Horizontal");
        // For example a raw 0.3 gives 1, -0.6 gives -1 and 0.005 gives 0.
        if ( Mathf.Abs(goalHoriz) > .01f)
                horiz = (int)Mathf.Sign(goalHoriz);
        
            
        int vert = 0;
        float goalVert = Input.GetAxis("Vertical");
        if (Mathf.Abs(goalVert) > .01f)
            vert = (int)Mathf.Sign(goalVert);

        _hFade.FadeTo(horiz, -1f);
        _vFade.FadeTo(vert, -1f);
    }
    void UpdateMouseButtons() {
        bool rDown = Input.GetMouseButtonDown(1);
        bool rUp = Input.GetMouseButtonUp(1);
        bool lDown = Input.GetMouseButtonDown(0);
        bool lUp = Input.GetMouseButtonUp(0);
        if (rDown) {
            // ClickOnMouseUp decides whether a click is reported on press or release; the hold
            // flag is always set on press and cleared on release.
            if(!ClickOnMouseUp) MouseState.Add(MState.RClick);
            MouseState.Add(MState.RHold);
        }
        if (rUp) {
            if(ClickOnMouseUp) MouseState.Add(MState.RClick);
            MouseState.Remove(MState.RHold);
        }
        if (lDown) {
            if(!ClickOnMouseUp) MouseState.Add(MState.LClick);
            MouseState.Add(MState.LHold);
        }
        if (lUp) {
            if(ClickOnMouseUp) MouseState.Add(MState.LClick);
            MouseState.Remove(MState.LHold);
        }
    }
    void UpdateWheel() {
        
        // Wheel flags are cleared every frame, so WheelUp or WheelDown lasts only the frame it is
        // scrolled in.
        MouseState.Remove(MouseState.AllWheel);
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (Mathf.Abs(scroll) > .01f) {
            if (scroll > 0) MouseState.Add(MState.WheelUp);
            else MouseState.Add(MState.WheelDown);
        }
    }
    void UpdateMultiClicks() {
        if (MouseState.Includes(MState.RClick)) {
            // Each click cancels the pending reset and schedules a new one DoubleClickDelay later,
            // so clicks less than .24 seconds apart keep counting and a longer pause resets the
            // count to 0.
            CancelInvoke("ClearRightCount");
            _rClicks++;
            Invoke("ClearRightCount", DoubleClickDelay);
        }
        if (MouseState.Includes(MState.LClick)) {

            CancelInvoke("ClearLeftCount");
            _lClicks++;
            Invoke("ClearLeftCount", DoubleClickDelay);
        }
        // Double is set on every later click until triple resets the count to 0, so the third
        // click reports both.
        if (_rClicks > 1 && MouseState.Includes(MState.RClick)) MouseState.Add(MState.RDouble);
        // After a triple the count restarts, so a fourth quick click counts as the first again.
        if (_rClicks > 2) {
            MouseState.Add(MState.RTriple);
            _rClicks = 0;
        }
        if (_lClicks > 1 && MouseState.Includes(MState.LClick)) MouseState.Add(MState.LDouble);
        if (_lClicks > 2) {
            MouseState.Add(MState.LTriple);
            _lClicks = 0;
        }
    }
    #region Event Handlers
    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so renaming it means changing those strings
    /// too.
    /// </summary>
    void ClearRightCount() {
        _rClicks = 0;
    }
    void ClearLeftCount() {
        _lClicks = 0;
    }
    #endregion
}
