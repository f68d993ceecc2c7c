/*
 * Finds the name of a calling method from the current stack trace. Frame 0 is GetMethodName
 * itself, so the wrappers pass 2 to skip themselves and reach their own caller.
 */
using System.Diagnostics;
using System.Reflection;

namespace Utils
{
	/// <summary>
	/// Some static utility methods
	/// </summary>
	public static class Reflection
	{
    #region Find own names via stack trace

    public static string GetMethodName(int stackFrameIndex)
    {
      StackTrace stackTrace = new StackTrace();
      StackFrame stackFrame = stackTrace.GetFrame( stackFrameIndex );

      MethodBase methodBase = stackFrame.GetMethod();

      return methodBase.Name;
    }



    public static string GetMyMethodName( )
    {
      return GetMethodName(2 );
    }

    public static string GetMyPropertyName( )
    {
      string propertyNameWithGetOrSet =  GetMethodName( 2 );

      // Drops the four-character accessor prefix, so "get_Name" becomes "Name".
      return propertyNameWithGetOrSet.Substring( 4 );
    }

    #endregion Find own names via stack trace


  }
}
