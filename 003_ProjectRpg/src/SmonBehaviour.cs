/*
 * Animator state behaviour base holding a SmonComponent reference, with an Init hook that
 * subclasses can override.
 */
using UnityEngine;

public class SmonBehaviour : StateMachineBehaviour
{
    public ProjectRpg.SmonComponent SmonComp { get; set; }

    virtual public void Init()
    {

    }
}
