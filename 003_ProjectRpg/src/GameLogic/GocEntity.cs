/*
 * Serializable `DAComponent` holding one integer `Position`, which starts at -1.
 */
using System;
namespace GameLogic {
	[Serializable]
	public class GocEntity : DAComponent {
		public int Position = -1;
	}
}
