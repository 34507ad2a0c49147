using System;

public static class ClassUtil
{
	public static Type GetClassType(string className)
	{
		Type type = null;

		// Each loop pass asks the assembly being looked at for the type by name.
		foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = asm.GetType(className);
			if (type != null)
			{
				break;
			}
		}

		return type;
	}
}
