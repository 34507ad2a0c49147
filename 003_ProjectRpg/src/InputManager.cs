/*
 * Keeps one GameInput for each active pointer and passes them to an IGameInputDispatcher every
 * frame. On desktop the constructor creates a single input with key 0, and that input follows
 * mouse button 0. On Android and iOS an input is created for each touch fingerId and given
 * position and velocity each frame. When its state becomes NONE, the input goes back to a pool.
 * The dispatcher creates the instances and receives per-input, multi-touch and no-input calls.
 * After Clear, Update returns at once, because Clear zeroes the limit and drops the dispatcher and
 * camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager
{
    #region field
    public const float DragThreshold = 0.4f;
    public const float RayCastDistance = 1000f;
    
    /// <summary>
    /// Nesting counter for LockGameInput and UnlockGameInput. Input counts as locked while this is
    /// above zero, so every lock needs a matching unlock.
    /// </summary>
    int m_inputLockCount = 0;

    readonly Dictionary<int, GameInput> m_dicGameInput = new Dictionary<int, GameInput>();
    /// <summary>
    /// Released GameInput instances waiting for reuse. Only the head is checked, and it is reused
    /// only if it is not still working.
    /// </summary>
    readonly Queue<GameInput> m_poolGameInputQueue = new Queue<GameInput>();
    IGameInputDispatcher m_gameInputDispatcher = null;
    /// <summary>
    /// Most touches tracked at once. A value of zero makes Update return immediately.
    /// </summary>
    int m_maxGameInputCount = 0;
    Camera m_camera = null;
    #endregion // field

    #region Init, Update
    public InputManager(IGameInputDispatcher gameInputDispatcher, int maxGameInput, Camera viewCamera)
    {
        DestroyAllGameInput();
        m_inputLockCount = 0;

        m_gameInputDispatcher = gameInputDispatcher;
        m_maxGameInputCount = maxGameInput;
        m_camera = viewCamera;

        // PC Input
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            GameInput gameInput = m_gameInputDispatcher.CreateGameInput();
            gameInput.Initialize(m_camera, 0);
            m_dicGameInput.Add(0, gameInput);
        }
    }

    public int CurrentGameInputCount { get { return m_dicGameInput.Count; } }

    /// <summary>
    /// Returns null when the point is outside the camera's pixel rect or the ray hits nothing in
    /// layerMask within RayCastDistance. Otherwise it returns the GameObject of the hit transform.
    /// </summary>
    public static GameObject GetPickingObject(Camera camera, Vector3 screenPoint, int layerMask)
    {
        if (camera.pixelRect.Contains(screenPoint) == false)
            return null;

        GameObject pickedObject = null;
        Ray ray = camera.ScreenPointToRay(screenPoint);

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, RayCastDistance, layerMask))
            pickedObject = hitInfo.transform.gameObject;

        return pickedObject;
    }

    public void Clear()
    {
        DestroyAllGameInput();

        m_camera = null;
        m_gameInputDispatcher = null;
        m_maxGameInputCount = 0;
    }
    #endregion // Init, Update

    #region public func
    public bool IsLockedInput()
    {
        if (m_inputLockCount > 0)
            return true;

        return false;
    }

    public void LockGameInput()
    {
        ++m_inputLockCount;
    }

    public void UnlockGameInput()
    {
        --m_inputLockCount;

        // An unlock without a matching lock would leave the counter negative, so it is logged and
        // set back to zero.
        if (m_inputLockCount < 0)
        {
            DalnoTix.LogError("m_inputLockCount (" + m_inputLockCount + ") ==> 0");
            m_inputLockCount = 0;
        }
    }

    public void Update()
    {
        if(m_maxGameInputCount == 0 || m_gameInputDispatcher == null || m_camera == null)
            return;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                Touch[] touches = Input.touches;
                foreach (var touch in touches)
                {
                    GameInput gameInput = null;

                    // new touch input
                    if (m_dicGameInput.TryGetValue(touch.fingerId, out gameInput) == false)
                    {
                        if (touch.phase != TouchPhase.Began)
                            continue;

                        if (m_camera.pixelRect.Contains(touch.position) == false)
                            continue;

                        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId) == true)
                            continue;

                        if (m_dicGameInput.Count < m_maxGameInputCount)
                        {
                            if (m_poolGameInputQueue.Count > 0 && m_poolGameInputQueue.Peek().IsWorking() == false)
                                gameInput = m_poolGameInputQueue.Dequeue();
                            else
                                gameInput = m_gameInputDispatcher.CreateGameInput();

                            gameInput.Initialize(m_camera, touch.fingerId);
                            m_dicGameInput.Add(touch.fingerId, gameInput);
                        }
                    }

                    // Still null when the finger was rejected or the limit was already full.
                    if (gameInput == null)
                        continue;

                    float deltaTime = touch.deltaTime;
                    // Velocity divides by deltaTime, so a zero value is replaced with about one 60
                    // fps frame. A 10 px move then gives roughly 600 px/s.
                    if( touch.deltaTime == 0.0f )
                        deltaTime = 0.016666f;

                    gameInput.Update(touch.phase, touch.position, touch.deltaPosition / deltaTime);

                    // NONE marks a finished input. It goes back to the pool and leaves the
                    // dictionary instead of being dispatched.
                    if (gameInput.GameInputState == GameInput.STATE.NONE)
                        ClearGameInput(gameInput);
                    else
                        m_gameInputDispatcher.UpdateGameInput(Mathf.Min(Input.touchCount, m_maxGameInputCount), gameInput);
                }

                // Runs once per frame after all touches are processed, with every input still
                // tracked.
                m_gameInputDispatcher.UpdateMultiTouchControl(m_dicGameInput.Values);
            }
            else
            {
                // With no touches, every tracked input is reset and dropped, and the dispatcher is
                // told there is no input.
                ClearAllGameInput();
                m_gameInputDispatcher.UpdateNoInput();
            }
        }
        // PC Input
        else
        {
            if (m_dicGameInput.Count > 0)
            {
                // The desktop input reads whether mouse button 0 is held, pressed or released this
                // frame, plus the mouse position.
                m_dicGameInput[0].Update(m_camera, Input.GetMouseButton(0), Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), Input.mousePosition);
                m_gameInputDispatcher.UpdateGameInput(m_dicGameInput.Count, m_dicGameInput[0]);
                m_gameInputDispatcher.UpdateMultiTouchControl(m_dicGameInput.Values);
            }
            else
            {
                ClearAllGameInput();
                m_gameInputDispatcher.UpdateNoInput();
            }
        }
    }

    public GameObject GetPickingObject(Vector3 screenPoint, int layerMask)
    {
        return GetPickingObject(m_camera, screenPoint, layerMask);
    }
    #endregion // public func
    
    #region local func
    /// <summary>
    /// Reset runs before pooling so a reused instance starts clean. Removal uses InputID, which
    /// must equal the fingerId the input was stored under.
    /// </summary>
    void ClearGameInput(GameInput gameInput)
    {
        if (gameInput != null)
        {
            gameInput.Reset();
            m_poolGameInputQueue.Enqueue(gameInput);
            m_dicGameInput.Remove(gameInput.InputID);
        }
    }

    /// <summary>
    /// Resets and forgets every tracked input without adding any of them to the pool.
    /// </summary>
    void ClearAllGameInput()
    {
        if (m_dicGameInput.Count > 0)
        {
            foreach (var item in m_dicGameInput)
            {
                item.Value.Reset();
            }

            m_dicGameInput.Clear();
        }
    }

    /// <summary>
    /// Calls OnDestory on each tracked input, then empties both the dictionary and the pool.
    /// </summary>
    void DestroyAllGameInput()
    {
        foreach (var item in m_dicGameInput)
        {
            item.Value.OnDestory();
        }
        m_dicGameInput.Clear();

        m_poolGameInputQueue.Clear();
    }
    #endregion // local func
}
