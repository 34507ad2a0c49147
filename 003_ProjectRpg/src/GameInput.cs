/*
 * Tracks one pointer or touch through a small state machine of NONE, BEGAN, STAY, MOVED and ENDED,
 * calling an abstract hook for the current state and then PostUpdate. Touch input calls the public
 * TouchPhase Update each frame. Mouse-style input calls the camera overload, which turns button
 * flags into phases and computes the velocity itself. Each Update moves the current position and
 * velocity into their Prev counterparts before SetState picks the new state, so subclasses see
 * values from both frames.
 */
using UnityEngine;
using System;

public abstract class GameInput
{
    public enum STATE
    {
        NONE = 0,
        BEGAN,
        STAY,
        MOVED,
        ENDED
    }

    public int InputID { get; private set; }
    public STATE GameInputState { get; private set; }
    public STATE PrevGameInputState { get; private set; }

    protected Camera m_camera;
    public Vector2 ScreenPos { get; private set; }
    public Vector2 PrevScreenPos { get; private set; }
    public Vector2 StartScreenPos { get; private set; }

    public Vector2 TouchVelocity { get; private set; }
    public Vector2 PrevTouchVelocity { get; private set; }

    public float StartTime { get; private set; }

    public virtual void Initialize(Camera camera, int inputID)
    {
        // Clears the state and positions but not the velocities, which keep their last values
        // until the next Update.
        m_camera = camera;
        InputID = inputID;
        GameInputState = STATE.NONE;
        PrevGameInputState = STATE.NONE;
        StartScreenPos = Vector3.zero;
        ScreenPos = Vector3.zero;
        PrevScreenPos = Vector3.zero;
        StartTime = 0;
    }

    public virtual void OnDestory()
    {
        Reset();
    }

    public virtual bool IsWorking()
    {
        return (GameInputState != STATE.NONE);
    }

    public virtual void Reset()
    {
        // Drops the camera as well, so Initialize must run again before m_camera is used.
        m_camera = null;
        GameInputState = STATE.NONE;
        PrevGameInputState = STATE.NONE;
    }

    protected abstract void UpdateBegan();
    protected abstract void UpdateStay();
    protected abstract void UpdateMoved();
    protected abstract void UpdateEnded();
    protected abstract void PostUpdate();

    public void Update(TouchPhase touchPhase, Vector2 screenPos, Vector2 touchVelocity)
    {
        PrevScreenPos = ScreenPos;
        ScreenPos = screenPos;

        PrevTouchVelocity = TouchVelocity;
        TouchVelocity = touchVelocity;

        SetState(touchPhase);

        // NONE here means SetState rejected a non-Began phase, or an end phase closed an input
        // that had already ended; in either case no hook and no PostUpdate runs.
        if (GameInputState == STATE.NONE)
            return;

        // On a press, the previous position is set equal to the current one, so the first movement
        // delta is zero.
        if (GameInputState == STATE.BEGAN)
            PrevScreenPos = screenPos;

        switch (GameInputState)
        {
            case STATE.BEGAN:
                StartScreenPos = ScreenPos;
                StartTime = Time.time;
                UpdateBegan();
                break;

            case STATE.STAY:
                UpdateStay();
                break;

            case STATE.MOVED:
                UpdateMoved();
                break;

            case STATE.ENDED:
                UpdateEnded();
                break;
        }

        PostUpdate();
    }

    public void Update(Camera camera, bool isBtnPressed, bool isBtnDown, bool isBtnUp, Vector2 screenPos)
    {
        if (isBtnDown)
        {
            // Presses outside the camera's viewport or over a UI element are ignored and leave the
            // state unchanged.
            if (!camera.pixelRect.Contains(screenPos))
                return;

            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return;

            // A new press restarts from a clean state, clearing the start and previous positions,
            // before the Began phase is applied.
            Initialize(camera, InputID);
            Update(TouchPhase.Began, screenPos);
        }
        else
        {
            if (GameInputState == STATE.NONE)
                return;

            // Reports Stationary only while the pointer is exactly at its press position; any
            // difference, even one pixel, reports Moved, and SetState then decides whether that
            // still counts as STAY.
            if (isBtnPressed)
                Update(StartScreenPos == screenPos ? TouchPhase.Stationary : TouchPhase.Moved, screenPos);
            else
                Update(TouchPhase.Ended, screenPos);
        }
    }

    private void Update(TouchPhase touchPhase, Vector2 screenPos)
    {
        // Uses the positions held before this call stores screenPos, so the velocity reflects the
        // previous frame's step. Right after Initialize both positions are zero, so the velocity
        // is zero.
        Update(touchPhase, screenPos, (ScreenPos - PrevScreenPos) / Time.deltaTime);
    }

    private void SetState(TouchPhase phase)
    {
        // Any phase other than Began on an idle input is logged and ignored, and the state stays
        // NONE.
        if (phase != TouchPhase.Began && GameInputState == STATE.NONE)
        {
            DalnoTix.LogError("SetState Error - InputID(" + InputID + "), TouchPhase(" + phase + ")", true);
            return;
        }

        PrevGameInputState = GameInputState;

        switch (phase)
        {
            case TouchPhase.Began:
                GameInputState = STATE.BEGAN;
                break;

            case TouchPhase.Stationary:
                // Stationary turns BEGAN into STAY and otherwise keeps the current state, so a
                // MOVED input stays MOVED while it rests.
                if (GameInputState == STATE.BEGAN)
                    GameInputState = STATE.STAY;
                break;

            case TouchPhase.Moved:

                // Distance from the press point, scaled to world units; the local named sqrMag
                // below holds its plain length, not a square.
                Vector2 diff = (StartScreenPos - ScreenPos) * GameConstant.PixelToWorldRatio;

                const float StayThreshold = 0.4f;

                float sqrMag = Vector3.Distance(Vector3.zero, diff);

                bool isBtnOut = StayThreshold < sqrMag;

                // An input stays in STAY while it is within 0.4 units of where it started. For
                // example, a scaled offset of (0.3, 0.3) has a length of about 0.42 and switches
                // to MOVED. Once MOVED, the input never returns to STAY.
                if ((PrevGameInputState == STATE.BEGAN || PrevGameInputState == STATE.STAY) && !isBtnOut)
                    GameInputState = STATE.STAY;
                else
                    GameInputState = STATE.MOVED;

                break;

            case TouchPhase.Canceled:
            case TouchPhase.Ended:

                // An end phase right after ENDED moves the state to NONE. On the mouse path, an
                // input therefore reports ENDED for one update and NONE on the next while the
                // button stays up.
                if (PrevGameInputState == STATE.ENDED || PrevGameInputState == STATE.NONE)
                    GameInputState = STATE.NONE;
                else
                    GameInputState = STATE.ENDED;
                break;

            default:
                DalnoTix.LogError("Unknow TouchPhase : " + phase, true);
                break;
        }
    }
}//end of class GameInput
