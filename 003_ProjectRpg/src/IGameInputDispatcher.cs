/*
 * Contract for turning touches into GameInput objects: create one, update it by touch count,
 * process all multi-touch inputs together, or handle frames with no input.
 */
using UnityEngine;
using TouchScript;
using System.Collections.Generic;

public interface IGameInputDispatcher
{
	GameInput CreateGameInput();
	void UpdateGameInput(int touchCount, GameInput gameInput);
	void UpdateMultiTouchControl(Dictionary<int, GameInput>.ValueCollection gameInputs);
	void UpdateNoInput();
}
