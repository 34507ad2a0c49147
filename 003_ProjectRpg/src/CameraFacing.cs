using UnityEngine;

/// <summary>
/// Billboard. Every LateUpdate, after Update has moved the camera, this object is turned to lie
/// parallel to the camera's view plane, with its up taken from a chosen camera axis.
/// </summary>
public class CameraFacing : MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////
    // nested classes
    //////////////////////////////////////////////////////////////////////////

    public enum Axis
    {
        Up,
        Down,
        Left,
        Right,
        Forward,
        Back
    };


    //////////////////////////////////////////////////////////////////////////
    // public members
    //////////////////////////////////////////////////////////////////////////

    public Camera ReferenceCamera;
    public bool ReverseFace = false;
    public Axis DirectionBasedUponAxis = Axis.Up;


    //////////////////////////////////////////////////////////////////////////
    // static methods
    //////////////////////////////////////////////////////////////////////////

    public static Vector3 GetAxis(Axis refAxis)
    {
        // Any value not listed here, including Axis.Up, gives Vector3.up.
        switch (refAxis)
        {
            case Axis.Down:
                return Vector3.down;
            case Axis.Forward:
                return Vector3.forward;
            case Axis.Back:
                return Vector3.back;
            case Axis.Left:
                return Vector3.left;
            case Axis.Right:
                return Vector3.right;
        }
        
        // default is Vector3.up
        return Vector3.up;
    }


    //////////////////////////////////////////////////////////////////////////
    // methods
    //////////////////////////////////////////////////////////////////////////

    void Start()
    {
        if(ReferenceCamera == null)
        {
            ReferenceCamera = Camera.main;
        }
    }

    /// <summary>
    /// LateUpdate is called every frame, if the Behaviour is enabled.
    /// It is called after all Update functions have been called.
    /// </summary>
    public void LateUpdate()
    {
        // The camera is looked up again each frame because Camera.main may only exist after Start.
        // While there is none, the frame is skipped.
        if(ReferenceCamera == null)
        {
            // this scene may have been loaded additively, so a new camera might be in place
            ReferenceCamera = Camera.main;
            if(ReferenceCamera == null)
            {
                return;
            }
        }


        // target is in front of the plane
        Vector3 target = transform.position + ReferenceCamera.transform.rotation * (ReverseFace ? Vector3.forward : Vector3.back);

        // set up vector is based upon a specified axis
        Vector3 axis = GetAxis(DirectionBasedUponAxis);
        // The up vector is taken in camera space, so the object follows the camera's roll.
        Vector3 up = ReferenceCamera.transform.rotation * axis;

        // rotate the plane
        transform.LookAt(target, up);
	}
}
