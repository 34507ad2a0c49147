// Stand-in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): a scroll view
// that snaps to pages, set up with its page count and the width of one page step. This is a
// stand-in, not the real library.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        private int m_pageCount;
        private int m_pageStep;

        public void Setup(int pageCount, int pageStep)
        {
            m_pageCount = pageCount;
            m_pageStep = pageStep;
        }
    }
}
