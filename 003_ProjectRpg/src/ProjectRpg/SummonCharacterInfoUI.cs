using UnityEngine;
using UnityEngine.UI;

using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 영웅 소환 UI
    /// </summary>
    public class SummonCharacterInfoUI : BaseUI
    {
    }
}
