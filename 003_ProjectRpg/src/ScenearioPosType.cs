public enum ScenearioPosType
{
	/// <summary>
	/// Left is 0 and the rest follow in order, so Middle = 1 and Right = 2.
	/// </summary>
	Left = 0,	// 왼쪽
	Middle,		// 중앙
    Right,		// 오른쪽
}
