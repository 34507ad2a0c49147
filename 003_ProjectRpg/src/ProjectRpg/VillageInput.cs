using UnityEngine;

namespace ProjectRpg
{
	/// <summary>
	/// Village touch input that, when a touch begins, records the object picked under the screen
	/// position through the camera. The stay, move, end and post-update phases do nothing.
	/// </summary>
	public class VillageInput : GameInput
	{
        public GameObject StartPickingObject { get; private set; }

        public override void Reset()
        {
            // The base state is reset first, then the picked object is cleared.
            base.Reset();

            StartPickingObject = null;
        }

        protected override void UpdateBegan()
        {
            if (m_camera == null)
            {
                // Without a camera nothing can be picked, so the input is reset, leaving
                // StartPickingObject null.
                Reset();
                return;
            }

            StartPickingObject = InputManager.GetPickingObject(m_camera, ScreenPos, 16384);
        }

        protected override void UpdateStay()
        {
        }

        protected override void UpdateMoved()
        {
        }

        protected override void UpdateEnded()
        {
        }

        protected override void PostUpdate()
        {
        }
    }
}
