/*
 * Abstract ScriptableObject base that declares two hooks every subclass must implement: CreateData
 * and CheckValidityInTool.
 */
using UnityEngine;

public abstract class GameDataBase : ScriptableObject {

	public abstract void CreateData();
	public abstract void CheckValidityInTool();
}
