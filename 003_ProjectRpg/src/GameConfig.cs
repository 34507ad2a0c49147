/*
 * Unity component that holds an account ID string, which can be edited in the Inspector.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour {

    [SerializeField]
    public string accountID;
}
