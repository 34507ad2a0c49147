/*
 * Declares a BaseUI subclass with no members of its own, so it behaves just as BaseUI does.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ShopBuyCancleUI : BaseUI
    {
    }
}
