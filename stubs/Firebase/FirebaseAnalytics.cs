// Stand-in for Firebase Analytics (Firebase.Analytics): events, user properties and screens are
// written to the console instead of being sent. This is a stand-in, not the real library.
using System;
using System.Linq;

namespace Firebase.Analytics
{
    /// <summary>
    /// Real Firebase's Parameter also takes a double value; this stub has only the string and long
    /// constructors.
    /// </summary>
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";
        public const string ParameterValue = "value";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string args = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.ToString()));
            Console.WriteLine("[Analytics] event " + name + (args.Length > 0 ? " (" + args + ")" : ""));
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine("[Analytics] user id " + userId);
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[Analytics] user property " + name + "=" + property);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Console.WriteLine("[Analytics] screen " + screenName + " (" + screenClass + ")");
        }
    }
}
