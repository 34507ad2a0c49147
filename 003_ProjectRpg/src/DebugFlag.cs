/*
 * Places cheat buttons on a grid near the bottom centre of the screen, in top-down pixel
 * coordinates.
 */
using UnityEngine;

/// ------------------------------------------------------------------------------------------------
public static class DebugFlag
{
    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Class에 해당하는 port Cheat button을 만들때 사용합니다. 
    /// </summary>
    public static Rect GetCheatButtonRect(int x, int y, int width = 100, int height = 40)
	{
		// On a 1920x1080 screen with the default size, x 0 starts at 910, which centres the
		// button, and each x step moves it 110 left; y 0 sits at 1030 and each y step moves it 50
		// up.
		var baseX = (width + Screen.width) / 2;
		var baseY = height + 10;
		return new Rect(Screen.width - (baseX + (width + 10) * x), Screen.height - (baseY + (height + 10) * y), width, height);
	}
}
