using System;
using System.Collections;
using UnityEngine;

public class CoroutineUtil
{
    /// <summary>
    /// Runs the action once after delaySeconds of scaled time. The caller must start it with
    /// StartCoroutine.
    /// </summary>
    public static IEnumerator DelayStart(float delaySeconds, Action action)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }

    /// <summary>
    /// N 프레임 후 실행한다.
    /// ex) CorouthuitnUtil.DelayFrame(Time.frameCount + 2, ()=>{ ... })
    /// </summary>
    /// <param name="startFrameCount">startFrameCount는 실행될 프레임인데, 그냥 Time.frameCount를 넘겨주고 실행시키면 바로 실행된다.
    public static IEnumerator DelayFrame(int startFrameCount, Action action)
    {
        // If the frame count is already reached, the action runs on the first step with no yield.
        while (Time.frameCount < startFrameCount)
        {
            yield return null;  
        }

        action();
    }

    /// <summary>
    /// WaitForFixedUpdate() 이후 1회 실행된다.
    /// </summary>
    public static IEnumerator AfterFixedUpdate(Action action)
    {
        yield return new WaitForFixedUpdate();
        action();
    }

    /// <summary>
    /// Update() 이후 1회 실행된다.
    /// </summary>
    public static IEnumerator AfterUpdate(Action action)
    {
        // Yielding null resumes after the next frame's Update calls.
        yield return null;
        action();
    }

    /// <summary>
    /// EndOfFrame 이후 1회 실행된다.
    /// </summary>
    public static IEnumerator AfterEndOfFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }
}
