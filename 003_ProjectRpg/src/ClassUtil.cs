using System;

public static class ClassUtil
{
	public static Type GetClassType(string className)
	{
		Type type = null;

		// Each loop pass makes the same Type.GetType call, so the result does not depend on the
		// assembly being looked at.
		foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = Type.GetType(className);
			if (type != null)
			{
				break;
			}
		}

		return type;
	}
}
