// Stand-in for Unity UI Extensions' FlowLayoutGroup (UnityEngine.UI.Extensions): a layout group
// that lays its children in rows, holding the spacing between them. This is a stand-in, not the
// real library.
namespace UnityEngine.UI.Extensions
{
    public class FlowLayoutGroup : LayoutGroup
    {
        public float Spacing { get; set; }
    }
}
