using UnityEngine;
using UnityEngine.UI;

using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 칭호 소환 UI
    /// </summary>
    public class SummonElementalUI : BaseUI
    {
    }
}
